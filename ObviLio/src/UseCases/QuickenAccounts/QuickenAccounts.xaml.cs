using System;
using System.Windows;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Services.Authentication;
using CyroLix.Authentication;

namespace UseCases.QuickenAccounts
{
    /// <summary>
    /// The signed-in user's accounts page, opened when the host asks for it (QuickenAccounts
    /// event): the page comes from the authentication service for the vault's user name.
    /// </summary>
    public partial class QuickenAccounts : Window
    {
        public QuickenAccounts()
        {
            InitializeComponent();

            IAuth vault = IoC.Resolve<IAuth>(@"Intuit.Dalvevik.Quicken.Interface.Auth.IAuth");
            var authService = IoC.Resolve<IAuthenticationServices>(@"Intuit.Dalvevik.Services.Authentication.IAuthenticationServices");
            accountsView.Source = new Uri(authService.GetGarmevoAccountsURL(vault.GetAuthUserName()));
        }
    }
}
