/*
 * Holds the user name and password for one login. A null or empty user name and a null password
 * are rejected, and both values are read only through the ILoginInformation interface.
 */
using QUAREVIA.Metadata.Service.LoginContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Metadata.Service.Login {
  public sealed class LoginInformation : ILoginInformation {
    private readonly string _userName;
    private readonly string _password;

    string ILoginInformation.UserName {
      get { return _userName; }
    }

    string ILoginInformation.Password {
      get { return _password; }
    }

    public LoginInformation(string userName, string password) {
      QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(userName, "userName");
      // The password may be empty; only null is rejected.
      QUAREVIAUtils.VerifyArgumentNotNull(password, "password");

      _userName = userName;
      _password = password;
    }
  }
}
