namespace CYLATRO.Wawi.Account
{
    using System;

    using CYLATRO.Data.Contracts;
    using CYLATRO.Mvvm.Controller;
    using CYLATRO.Wawi.Contracts.Account;

    /// <summary>
    /// Steuert die Benutzer-Accountanmeldung.
    /// </summary>
    /// <seealso cref="IController" />
    /// <seealso cref="IDisposable" />
    internal interface IUserAccountController : IController, IDisposable
    {
        /// <summary>
        /// Tritt auf, wenn sich der aktuelle Benutzer ändert.
        /// </summary>
        event EventHandler<CurrentUserAccountChangedEventArgs> CurrentUserAccountChanged;

        /// <summary>
        /// Verbindet eine bereits authentifizierte <see cref="IConnectionProfile"/>.
        /// </summary>
        /// <param name="connectionProfile">Das <see cref="IConnectionProfile"/>.</param>
        /// <param name="loginCredentials">Enthält den Benutzername und das Passwort.</param>
        /// <returns><see cref="CredentialCheckResult"/>.</returns>
        CredentialCheckResult ConnectAuthorized(IConnectionProfile connectionProfile, IWawiLoginCredentials loginCredentials);

        /// <summary>
        /// Prüft die Anmeldeinformationen für das <see cref="IConnectionProfile"/>.
        /// </summary>
        /// <param name="connectionProfile">Das <see cref="IConnectionProfile"/>.</param>
        /// <param name="loginCredentials">Enthält den Benutzername und das Passwort.</param>
        /// <returns><see cref="CredentialCheckResult"/>.</returns>
        CredentialCheckResult CheckUserCredentials(IConnectionProfile connectionProfile, IWawiLoginCredentials loginCredentials);
    }
}
