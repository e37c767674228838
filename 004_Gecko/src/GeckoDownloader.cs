using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Gecko.Net;

namespace Gecko
{
	public delegate void GeckoDownloaderHandler(object sender, GeckoDownloaderEventArgs e);

	public delegate void GeckoDownloaderTimeoutHandler(object sender, GeckoDownloaderEventArgs e);

	public class GeckoDownloader
	{
		#region ~~~ 字段
		private readonly List<Download> lstDownLoad = new List<Download>();
		private readonly List<Download> downComplete = new List<Download>();
		private readonly Timer _timer;
		/// <summary>
		/// Lazy uses its default thread-safe mode, so only one downloader and one timer are ever
		/// created.
		/// </summary>
		private static readonly Lazy<GeckoDownloader> lazy = new Lazy<GeckoDownloader>(() => new GeckoDownloader());
		#endregion

		#region ~~~ 构造函数
		private GeckoDownloader()
		{
			_timer = new Timer();
			// The list is polled every 2000 ms. A download can therefore overrun its EndTime by up
			// to about two seconds.
			_timer.Interval = 2000;
			_timer.Enabled = false;
			_timer.Tick += _timer_Tick;
		}
		#endregion

		#region ~~~ 方法
		/// <summary>
		/// 获取正在进行的下载数
		/// </summary>
		public int GetDownloadNum
		{
			get
			{
				lock (this)
				{
					return lstDownLoad.Count;
				}
			}
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// Handlers of the finished and timeout events run inside this lock, on the UI thread,
			// because the Windows Forms timer ticks there.
			lock (this)
			{
				try
				{
					DateTime now = DateTime.Now;
					foreach (Download download in lstDownLoad)
					{
						// The deadline is checked before the file. A download past EndTime counts
						// as timed out even if its file already exists, and the continue keeps it
						// from being added a second time as complete. If EndTime is left at its
						// default DateTime.MinValue, the download times out on the first tick.
						if (now > download.EndTime) //长时间未下载完成或开始下载
						{
							DownTimeOut(download);
							continue;
						}
						// The presence of the target path is the only sign of completion. A
						// leftover ".part" file is deleted afterwards.
						if (File.Exists(download.FileName)) //完成下载
						{
							DownComplete(download, false);
						}
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// Entries are removed only after the first loop, also when a handler throws. Removing them from
					// lstDownLoad while enumerating it would throw InvalidOperationException.
					foreach (Download download in downComplete)
					{
						lstDownLoad.Remove(download);
					}
					downComplete.Clear();
					// The timer is stopped when nothing is pending. DownloadFile starts it again
					// for the next download.
					if (lstDownLoad.Count == 0) //没有下载，停止计时器
					{
						_timer.Stop();
					}
				}
			}
		}

		/// <summary>
		/// 下载超时
		/// </summary>
		/// <param name="download">The download.</param>
		private void DownTimeOut(Download download)
		{
			downComplete.Add(download);
			OnDownloadTimeOut(new GeckoDownloaderEventArgs(download));
			if (download.Launcher != null) //取消下载，不再下载
			{
				download.Launcher.Cancel(-1);
			}
			string fileName = download.FileName + ".part";
			if (File.Exists(fileName))
			{
				try
				{
					File.Delete(fileName);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// 下载完成
		/// </summary>
		/// <param name="download">The download.</param>
		/// <param name="cancelLauncher">if set to <c>true</c>, the launcher is cancelled.</param>
		private void DownComplete(Download download, bool cancelLauncher)
		{
			downComplete.Add(download);
			OnDownloadFinished(new GeckoDownloaderEventArgs(download));
			if (cancelLauncher && download.Launcher != null)
			{
				download.Launcher.Cancel(-1);
			}
			string fileName = download.FileName + ".part";
			if (File.Exists(fileName))
			{
				try
				{
					File.Delete(fileName);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static GeckoDownloader Instance
		{
			get
			{
				return lazy.Value;
			}
		}
		#endregion

		#region ~~~ 事件

		/// <summary>
		/// 下载完成事件
		/// </summary>
		public event GeckoDownloaderHandler DownloadFinished;

		/// <summary>
		/// 开始下载事件
		/// </summary>
		public event GeckoDownloaderHandler DownloadStarted;

		/// <summary>
		/// 下载超时事件
		/// </summary>
		public event GeckoDownloaderTimeoutHandler DownloadTimeOut;

		/// <summary>
		/// 触发开始下载事件
		/// </summary>
		/// <param name="e">The <see cref="Gecko.GeckoDownloaderEventArgs" /> instance containing the event data.</param>
		internal void OnDownloadStarted(GeckoDownloaderEventArgs e)
		{
			if (DownloadStarted != null)
			{
				// Events are raised with a null sender and not with this instance.
				DownloadStarted(null, e);
			}
		}

		/// <summary>
		/// 触发下载完成事件
		/// </summary>
		/// <param name="e">The <see cref="Gecko.GeckoDownloaderEventArgs" /> instance containing the event data.</param>
		private void OnDownloadFinished(GeckoDownloaderEventArgs e)
		{
			if (DownloadFinished != null)
			{
				DownloadFinished(null, e);
			}
		}

		/// <summary>
		/// 触发下载超时事件
		/// </summary>
		/// <param name="e">The <see cref="Gecko.GeckoDownloaderEventArgs" /> instance containing the event data.</param>
		private void OnDownloadTimeOut(GeckoDownloaderEventArgs e)
		{
			if (DownloadTimeOut != null)
			{
				DownloadTimeOut(null, e);
			}
		}

		/// <summary>
		/// 下载文件
		/// </summary>
		/// <param name="download">The download.</param>
		/// <param name="msg">The MSG.</param>
		/// <returns></returns>
		public bool DownloadFile(Download download, ref string msg)
		{
			lock (this)
			{
				try
				{
					nsILocalFile file =
						Xpcom.CreateInstance<nsILocalFile>("@mozilla.org/file/local;1");
					using (var str = new nsAString(download.FileName))
					{
						file.InitWithPath(str);
					}

					// A download without a Launcher is neither tracked nor saved. The method
					// returns false and msg is left unchanged.
					if (download.Launcher != null)
					{
						if (_timer.Enabled == false)
						{
							_timer.Start();
						}
						// The download is added to the list before SaveToDisk is called, so the
						// first tick already sees it.
						lstDownLoad.Add(download);
						OnDownloadStarted(new GeckoDownloaderEventArgs(download));
						download.Launcher.SaveToDisk(file, false);
						return true;
					}
				}
				catch (System.Runtime.InteropServices.COMException exception)
				{
					msg = exception.Message;
				}
				catch (Exception exception)
				{
					msg = exception.Message;
				}
				return false;
			}
		}
		#endregion
	}

	public class Download
	{
		#region ~~~ 属性

		/// <summary>
		/// 文件路径
		/// </summary>
		public string FileName { get; set; }

		/// <summary>
		///   操作li
		/// </summary>
		public nsIHelperAppLauncher Launcher { get; set; }

		/// <summary>
		///   文件名
		/// </summary>

		public string Name { get; set; }

		/// <summary>
		///   文件大小
		/// </summary>
		public long Size { get; set; }

		/// <summary>
		///   url
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		///   HTTP HEAD
		/// </summary>
		public string Header { get; set; }

		/// <summary>
		/// 开始下载时间
		/// </summary>
		public DateTime StartTime { get; set; }

		/// <summary>
		/// 开始下载到结束超时时间
		/// </summary>
		public DateTime EndTime { get; set; }
		#endregion
	}

	/// <summary>
	/// Both constructors only wrap a Download. The first does not set StartTime, EndTime or Header.
	/// </summary>
	public class GeckoDownloaderEventArgs : EventArgs
	{
		#region ~~~ 属性
		/// <summary>
		///   下载的文件对象
		/// </summary>
		public Download Download { get; set; }
		#endregion
		#region ~~~ 构造函数

		/// <summary>
		/// 新建 <see cref="GeckoDownloaderEventArgs"/> 类的新实例.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="name">The name.</param>
		/// <param name="size">The size.</param>
		/// <param name="launcher">The launcher.</param>
		public GeckoDownloaderEventArgs(string url, string fileName, string name, long size, nsIHelperAppLauncher launcher)
		{
			var download = new Download { FileName = fileName, Size = size, Name = name, Launcher = launcher, Url = url };
			Download = download;
		}

		/// <summary>
		/// 新建 <see cref="GeckoDownloaderEventArgs"/> 类的新实例.
		/// </summary>
		/// <param name="download">The download.</param>
		public GeckoDownloaderEventArgs(Download download)
		{
			Download = download;
		}
		#endregion
	}

	/// <summary>
	/// The event argument for <see cref="E:Gecko.GeckoWebBrowser.ObserveHttpExamineResponse"/>.
	/// </summary>
	public class GeckoObserveHttpExamineResponseEventArgs : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// The URI of the current request.
		/// </summary>
		public readonly Uri Uri;
		/// <summary>
		/// The referrer of current request.
		/// </summary>
		public readonly Uri Referrer;
		/// <summary>
		/// The response headers sent from the remote server.
		/// </summary>
		public readonly Dictionary<string, List<string>> ResponseHeaders;
		/// <summary>
		/// The <see cref="HttpChannel"/> of the current observed request.
		/// </summary>
		public readonly Gecko.Net.HttpChannel Channel;
		/// <summary>
		/// The response status sent from the remote server.
		/// </summary>
		public readonly uint ResponseStatus;
		/// <summary>
		/// The response status text sent from the remote server.
		/// </summary>
		public readonly string ResponseStatusText;
		/// <summary>
		/// Initializes a new instance of the <see cref="GeckoObserveHttpExamineResponseEventArgs"/> class.
		/// </summary>
		/// <param name="uri">The URI.</param>
		/// <param name="refVal">The reference val.</param>
		/// <param name="resHeaders">The result headers.</param>
		/// <param name="httpChan">The HTTP chan.</param>
		/// <param name="resStatus">The result status.</param>
		/// <param name="resStatusText">The result status text.</param>
		public GeckoObserveHttpExamineResponseEventArgs(
			Uri uri,
			Uri refVal,
			Dictionary<string, List<string>> resHeaders,
			Net.HttpChannel httpChan,
			uint resStatus,
			string resStatusText)
			: base(false)
		{
			this.Uri = uri;
			this.Referrer = refVal;
			this.ResponseHeaders = resHeaders;
			this.Channel = httpChan;
			this.ResponseStatus = resStatus;
			this.ResponseStatusText = resStatusText;
		}
	}
}
