using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Interop;
using DYMO.Application.AllPlatforms;
using DYMO.Application.AllPlatforms.Events;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using Microsoft.Identity.Client;

namespace DYMO.Application.Shared.Auth
{
	/// <summary>
	/// Outlook authentication
	/// </summary>
	[DYMOExport(typeof(IOutlookAuth), true)]
	public class OutlookAuth : IOutlookAuth
	{
		//The application client ID.
		private const string CLIENT_ID = "YOUR_CLIENT_ID";
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public OutlookAuth()
		{
			// Subscribes on the same thread so that, once the tokens-cleared event is raised, the
			// next call sees a new client with an empty cache.
			ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<ClearAuthTokensEvent>().Subscribe(OnClearAuthTokens,
				EDYMOEventType.SameThread);
		}
		#endregion //Constructor
		#region Properties

		/// <summary>
		/// Static, so every instance shares one token cache until OnClearAuthTokens replaces it.
		/// </summary>
		private static IPublicClientApplication _publicClientApp = PublicClientApplicationBuilder.Create(CLIENT_ID).Build();

		#endregion //Properties

		#region Internals

		/// <summary>
		/// Get's an Auth Token for Microsoft Graph using the specified scope or web service.
		/// </summary>
		/// <param name="authScopes">A "scope" as required by the Graph API or Azure AD Web Services requests.</param>
		/// <returns></returns>
		public async Task<string> GetAccessToken(IEnumerable<string> authScopes)
		{
			AuthenticationResult authResult = null;

			try
			{
				//First try to get a cached one
				IEnumerable<IAccount> accounts = await _publicClientApp.GetAccountsAsync();
				authResult = await _publicClientApp.AcquireTokenSilent(authScopes, accounts.FirstOrDefault()).ExecuteAsync();
			}
			catch (MsalUiRequiredException ex)
			{
				DYMOLog.Error(ex);
				try
				{
					//Uh Oh, no cached token...
					//Try to get one from the Identity Service.
					IntPtr parentWindow = new WindowInteropHelper(System.Windows.Application.Current.MainWindow).Handle;
					// ConfigureAwait(false) lets the rest of the method run off the UI thread.
					authResult = await _publicClientApp.AcquireTokenInteractive(authScopes)
						.WithParentActivityOrWindow(parentWindow)
						.ExecuteAsync()
						.ConfigureAwait(false);
				}
				catch (MsalException msalEx)
				{
					DYMOLog.Error(msalEx);
				}
			}
			catch (MsalException msalEx)
			{
				DYMOLog.Error(msalEx);
			}
			catch(HttpRequestException reqEx)
			{
				DYMOLog.Error(reqEx);
			}
			catch(WebException webEx)
			{
				DYMOLog.Error(webEx);
			}

			// Every failure path ends with a null token instead of an exception, so callers have
			// to check for null.
			string token = null;
			if (authResult != null)
			{
				token = authResult.AccessToken;
			}

			return token;
		}

		private void OnClearAuthTokens(object obj)
		{
			// Making a new client drops the old in-memory token cache and signed-in users.
			_publicClientApp = PublicClientApplicationBuilder.Create(CLIENT_ID).Build();
		}


		#endregion //Internals
	}
}
