using System.Configuration;

namespace MiriRexGeckoUtil.Util
{
    /// <summary>
    /// The proxy's credentials, read from the appSettings of the program's configuration file
    /// (keys dominio, usuario and senha).
    /// </summary>
    public class ConfigProxy
    {
        string dominio, usuario, senha;

        public static ConfigProxy GetInstance()
        {
            var settings = ConfigurationManager.AppSettings;
            return new ConfigProxy { dominio = settings["dominio"], usuario = settings["usuario"], senha = settings["senha"] };
        }

        public bool haveCredentials()
        {
            return !string.IsNullOrEmpty(usuario);
        }

        public string getDominio()
        {
            return dominio;
        }

        public string getUsuario()
        {
            return usuario;
        }

        public string getSenha()
        {
            return senha;
        }
    }
}
