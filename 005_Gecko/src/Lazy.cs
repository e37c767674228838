using System;
namespace Gecko {

	/// <summary>Simple implementation of basic lazy instantiation from .net 4.0.</summary>
	public class Lazy<T> {
		/// <summary>
		/// Inside this namespace, Func means the Gecko.Func delegate declared below, which takes
		/// precedence over System.Func.
		/// </summary>
		private Func<T> _f;
		private bool init;
		private T v = default(T);

		/// <summary>New lazy for future value via function</summary>
		public Lazy(Func<T> f) {
			_f = f;
		}

		/// <summary>Value, created on first access</summary>
		public T Value {
			get {
				if (!init) {
					lock (this) {
						// Checked again inside the lock so that only one of several threads that
						// passed the outer check runs _f.
						if (!init) {
							// If _f throws, init stays false, so the next read of Value calls _f
							// again.
							v = _f();
							// Set only after v is stored, so readers that see init true return the
							// built value.
							init = true;
						}
					}
				}
				return v;
			}
		}
	}

	/// <summary>Two tuple. Backport from .net 4.0.</summary>
	public class Tuple<A, B> {
		private A _key;
		private B _value;

		/// <summary>
		/// Both fields stay at their defaults until Key and Value are set.
		/// </summary>
		public Tuple() { }
		public Tuple(A key, B value) {
			this._key = key;
			this._value = value;
		}

		/// <summary>Tuple key</summary>
		public A Key {
			get {
				return _key;
			}
			set {
				_key = value;
			}
		}

		/// <summary>Tuple value</summary>
		public B Value {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}

		/// <summary>Display value</summary>
		public override string ToString() {
			// A null key gives an empty string. Value never affects the text.
			if (_key != null) return _key.ToString();
			else return string.Empty;
		}
	}


	/// <summary>0-arity delegate</summary>
	public delegate void Act();
	/// <summary>1-arity delegate</summary>
	public delegate void Act<A1>(A1 x1);
	/// <summary>2-arity delegate</summary>
	public delegate void Act<A1, A2>(A1 x1, A2 x2);
	/// <summary>3-arity delegate</summary>
	public delegate void Act<A1, A2, A3>(A1 x1, A2 x2, A3 x3);
	/// <summary>4-arity delegate</summary>
	public delegate void Act<A1, A2, A3, A4>(A1 x1, A2 x2, A3 x3, A4 x4);
	/// <summary>5-arity delegate</summary>
	public delegate void Act<A1, A2, A3, A4, A5>(A1 x1, A2 x2, A3 x3, A4 x4, A5 x5);
	/// <summary>6-arity delegate</summary>
	public delegate void Act<A1, A2, A3, A4, A5, A6>(A1 x1, A2 x2, A3 x3, A4 x4, A5 x5, A6 x6);

	/// <summary>0-arity delegate</summary>
	public delegate R Func<R>();
	/// <summary>1-arity delegate</summary>
	public delegate R Func<A1, R>(A1 x1);
	/// <summary>2-arity delegate</summary>
	public delegate R Func<A1, A2, R>(A1 x1, A2 x2);
	/// <summary>3-arity delegate</summary>
	public delegate R Func<A1, A2, A3, R>(A1 x1, A2 x2, A3 x3);
	/// <summary>4-arity delegate</summary>
	public delegate R Func<A1, A2, A3, A4, R>(A1 x1, A2 x2, A3 x3, A4 x4);
	/// <summary>5-arity delegate</summary>
	public delegate R Func<A1, A2, A3, A4, A5, R>(A1 x1, A2 x2, A3 x3, A4 x4, A5 x5);

}
