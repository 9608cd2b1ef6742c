/*
 * Wraps each server endpoint the app uses as a typed call on the JWT REST client base class, and
 * keeps the current auth token both in memory and in UserSettings. LoginSELTEVO and Refresh obtain
 * a token, save it through userSettings.AuthToken and then call ResetAcssesToken; the acssesToken
 * and refreshToken overrides hand that token to the base class. The other methods only choose a
 * verb, a relative path and either a request body or a query template with its values as strings,
 * and they return the deserialized result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models.ApiOptions;
using Newtonsoft.Json;

namespace SELTEVO.MobileApps.Services
{
	/// <summary>
	/// Registered as a singleton, so every service that takes Api shares this token field.
	/// </summary>
	public class Api : RestJwtClient<LoginReqest>
	{
		/// <summary>
		/// Null until a login, refresh or token load has run, and null again after Logout, in which
		/// case both token properties return null.
		/// </summary>
		private AuthToken token;

		private readonly UserSettings userSettings;

		/// <summary>
		/// The base address comes from the registered IApiOptions, and UserSettings and the fixed
		/// CurrentVersionApi are also passed through to the base class.
		/// </summary>
		public Api(IApiOptions options, CurrentVersionApi versionApp, UserSettings userSettings) : base(options.BaseUrl, userSettings, versionApp)
		{
			this.userSettings = userSettings;
		}

		protected override string ContentType => "application/json;charset=utf-8";

		public override string acssesToken => token?.Acsses;
		public override string refreshToken => token?.Refresh;
		public async Task<CurrentVersionApi> CurrentVersionApi(CancellationToken cancellationToken)
		{
			// Uses a path without the api/v1 prefix and an empty query template.
			return await Get<CurrentVersionApi>(cancellationToken, "version", "");
		}

		public override async Task LoginSELTEVO(CancellationToken cancellationToken, LoginReqest reqest)
		{
			// If Post throws, both the in-memory token and the saved value keep their previous
			// contents, because both assignments come after the await.
			token = await Post<LoginReqest, AuthToken>(cancellationToken, "api/v1/loginSELTEVO", reqest);
			await userSettings.AuthToken.Set(token);
			ResetAcssesToken();
		}
		internal async Task<string> DeleteCard(CancellationToken cancellationToken)
		{
			// Sends no request body, only the verb and the path.
			return await Delete<object, string>(cancellationToken, "api/v1/paymentCard", null);
		}

		public async Task<PiramidaApiTokenResponse> GetPiramidaToken(CancellationToken cancellationToken, int occId)
		{
			return await Get<PiramidaApiTokenResponse>(cancellationToken, "api/v1/piramidaApiToken", "occId={0}", occId.ToString());
		}

		public override async Task Refresh(CancellationToken cancellationToken)
		{
			// With no token in memory, as just after the app starts, the saved one is loaded and
			// posted whole as the body, and the response then replaces it both in memory and in
			// UserSettings.
			if (token == null)
				token = await userSettings.AuthToken.Get();
			token = await Post<AuthToken, AuthToken>(cancellationToken, "api/v1/refresh", token);
			await userSettings.AuthToken.Set(token);
			ResetAcssesToken();
		}

		public async Task<string> CreateAccountSELTEVO(CancellationToken cancellationToken, CreateAccountReqest request)
		{
			return await Post<CreateAccountReqest, string>(cancellationToken, "api/v1/createAccountSELTEVO", request);
		}
		public async Task<IEnumerable<PaymentReceipt>> GetPaymentReceipt(CancellationToken cancellationToken, ResultType resultType, bool history, int occId, int finId = -1)
		{
			// finId defaults to -1 when it is not given, and every value, including the enum and
			// the bool, is sent through its ToString, so history true becomes "True".
			return await Get<IEnumerable<PaymentReceipt>>(cancellationToken, "api/v1/paymentReceipt", "resultType={0}&history={1}&occId={2}&&finId={3}", resultType.ToString(), history.ToString(), occId.ToString(), finId.ToString());
		}

		public async Task<SavedCard> GetPaymentCard(CancellationToken cancellationToken, PaidPlatforms paidPlatform)
		{
			return await Get<SavedCard>(cancellationToken, "api/v1/paymentCard", "paidPlatform={0}", paidPlatform.ToString());
		}

		public async Task<string> DetachAccount(CancellationToken cancellationToken, PersonalAccountReqest reqest)
		{
			// The personalAccount path serves GetLinkedAccounts with GET, LinkAccount and
			// AppendLinkedAccount with POST, and DetachAccount and DeleteLinkedAccount with
			// DELETE.
			return await Delete<PersonalAccountReqest, string>(cancellationToken, "api/v1/personalAccount", reqest);
		}

		public async Task<GetReccurentPaymentResponse> GetReccurentPayment(CancellationToken cancellationToken, int occId = -1)
		{
			// occId defaults to -1 and is still sent in the query.
			return await Get<GetReccurentPaymentResponse>(cancellationToken, "api/v1/reccurentPayment", "occId={0}", occId.ToString());
		}

		public async Task<string> LinkAccount(CancellationToken cancellationToken, PersonalAccountReqest reqest)
		{
			return await Post<PersonalAccountReqest, string>(cancellationToken, "api/v1/personalAccount", reqest);
		}

		public async Task<IEnumerable<LinkedAccount>> GetLinkedAccounts(CancellationToken cancellationToken)
		{
			return await Get<IEnumerable<LinkedAccount>>(cancellationToken, "api/v1/personalAccount", "");
		}
		public async Task<string> SendAppeals(CancellationToken cancellationToken, AppealsReqest request)
		{
			return await Post<AppealsReqest, string>(cancellationToken, "api/v1/appeals", request);
		}

		public async Task<string> RecoveryPasswordTokenReqest(CancellationToken cancellationToken, string email)
		{
			return await Get<string>(cancellationToken, "api/v1/recoveryPasswordToken", "email={0}", email);
		}

		public async Task<string> RecoveryPasswordReqest(CancellationToken cancellationToken, RecoveryPasswordReqest reqest)
		{
			// Shares its path with RecoveryPasswordTokenReqest: the GET sends the email in the
			// query, and this POST sends the whole request as the body.
			return await Post<RecoveryPasswordReqest, string>(cancellationToken, "api/v1/recoveryPasswordToken", reqest);
		}

		internal async Task<bool> SetPushDiviceId(CancellationToken cancellationToken, string pushDeviceId)
		{

			var reqest = new SetPushDiviceIdReqest() { PushDeviceId = pushDeviceId };
			var res = await Post<SetPushDiviceIdReqest, SetPushDiviceIdResponse>(cancellationToken, "api/v1/setPushDiviceId", reqest);
			// Only the Result flag of the response is returned to the caller.
			return res.Result;
		}

		internal async Task<string> SetPaymentRecurrent(CancellationToken cancellationToken, int occId, bool newState)
		{
			var reqest = new UseReccurentPaymentStatus()
			{
				OccId = occId,
				UseReccurentPayment = newState
			};
			// Posts to the same reccurentPayment path that GetReccurentPayment reads with GET.
			return await Post<UseReccurentPaymentStatus, string>(cancellationToken, "api/v1/reccurentPayment", reqest);
		}

		public async Task<string> GetPushNotificationsHubAcssesToken(CancellationToken cancellationToken)
		{
			// The background job's Api has not logged in: it takes the token the app stored.
			if (token == null)
			{
				token = await userSettings.AuthToken.Get();
				ResetAcssesToken();
			}
			return await Get<string>(cancellationToken, "api/v1/pushNotificationsHubAcssesToken", "");
		}

		public async Task<string> SendMeteringDevicesValues(CancellationToken cancellationToken, MeteringDevice meteringDevices)
		{
			return await Post<MeteringDevice, string>(cancellationToken, "api/v1/meteringDevicesValues", meteringDevices);
		}

		public async Task<IEnumerable<BasketRecord>> GetBaskets(CancellationToken cancellationToken, int finId)
		{
			return await Get<IEnumerable<BasketRecord>>(cancellationToken, "api/v1/eirkcbasket", "finId={0}", finId.ToString());
		}

		public async Task<PurchaseInformation> PostBaskets(CancellationToken cancellationToken, BasketReqest basketReqest)
		{
			// Reads and posts baskets on one path, and the POST answers with purchase information
			// rather than a message string.
			return await Post<BasketReqest, PurchaseInformation>(cancellationToken, "api/v1/eirkcbasket", basketReqest);
		}
		public async Task<string> InstallApp(CancellationToken cancellationToken, InstallAppReqest reqest)
		{
			return await Post<InstallAppReqest, string>(cancellationToken, "api/v1/mobileApp", reqest);
		}

		public async Task<string> UninstallApp(CancellationToken cancellationToken, InstallAppReqest reqest)
		{
			// Uses the same path and request type as InstallApp, but with DELETE.
			return await Delete<InstallAppReqest, string>(cancellationToken, "api/v1/mobileApp", reqest);
		}

		public async Task<IEnumerable<MeteringDevicesValuesHistory>> GetMeteringDevicesValuesHistory(CancellationToken cancellationToken, int occId)
		{
			return await Get<IEnumerable<MeteringDevicesValuesHistory>>(cancellationToken, "api/v1/meteringDevicesValuesHistory", "occId={0}", occId.ToString());
		}
		public async Task<IEnumerable<PaymentHistory>> GetPaymentHistory(CancellationToken cancellationToken, int occId)
		{
			return await Get<IEnumerable<PaymentHistory>>(cancellationToken, "api/v1/paymentHistory", "occId={0}", occId.ToString());
		}
		public async Task<IEnumerable<PaymentWebHistory>> GetPaymentWebHistory(CancellationToken cancellationToken, int occId, int id, ResultType resultType)
		{
			return await Get<IEnumerable<PaymentWebHistory>>(cancellationToken, "api/v1/paymentWebHistory", "occId={0}&id={1}&resultType={2}", occId.ToString(), id.ToString(), resultType.ToString());
		}

		internal Task<DeleteLinkedAccountResult> DeleteLinkedAccount(CancellationToken cancellationToken, int occId, bool deleteAll)
		{
			var reqest = new PersonalAccountReqest()
			{
				OccId = occId,
				DeleteAll = deleteAll
			};
			// Returns the base call's task without an async wrapper, and the caller awaits it.
			return Delete<PersonalAccountReqest, DeleteLinkedAccountResult>(cancellationToken, "api/v1/personalAccount", reqest);
		}

		internal Task<string> AppendLinkedAccount(CancellationToken cancellationToken, int occId, int code)
		{
			var reqest = new PersonalAccountReqest()
			{
				OccId = occId,
				Code = code
			};
			return Post<PersonalAccountReqest, string>(cancellationToken, "api/v1/personalAccount", reqest);
		}

		public async Task<IEnumerable<WasMeterValueSendToday>> WasMeterValueSendToday(CancellationToken cancellationToken, int occId)
		{
			return await Get<IEnumerable<WasMeterValueSendToday>>(cancellationToken, "api/v1/wasMeterValueSendToday", "occId={0}", occId.ToString());
		}

		public async Task<PhoneNumberInfo> GetPhoneNumber(CancellationToken cancellationToken)
		{
			return await Get<PhoneNumberInfo>(cancellationToken, "api/v1/phone", "");
		}

		public async Task<string> SetPhoneNumber(CancellationToken cancellationToken, string phoneNumber)
		{
			var reqest = new SetPhoneReqest()
			{
				PhoneNumber = phoneNumber
			};
			return await Post<SetPhoneReqest, string>(cancellationToken, "api/v1/phone", reqest);
		}

		public async Task<string> DeletePhoneNumber(CancellationToken cancellationToken, string phoneNumber)
		{
			var reqest = new SetPhoneReqest()
			{
				PhoneNumber = phoneNumber
			};
			// Builds the same SetPhoneReqest as SetPhoneNumber but sends it with DELETE instead of
			// POST.
			return await Delete<SetPhoneReqest, string>(cancellationToken, "api/v1/phone", reqest);
		}
		public async Task<PaymentEmailindGetResult[]> GetPaymentEmailingAddres(CancellationToken cancellationToken)
		{
			return await Get<PaymentEmailindGetResult[]>(cancellationToken, "api/v1/paymentEmailind", "");
		}

		public async Task<string> SetPaymentEmailingAddres(CancellationToken cancellationToken, int occId, string email, bool useEmailind, PaymentEmailindReqestType reqestType)
		{
			var reqest = new PaymentEmailindReqest()
			{
				OccId = occId,
				Email = email,
				UseEmailind = useEmailind,
				ReqestType = reqestType
			};
			// reqestType travels in the body with the other fields, and GetPaymentEmailingAddres
			// reads the same path with GET and returns an array.
			return await Post<PaymentEmailindReqest, string>(cancellationToken, "api/v1/paymentEmailind", reqest);
		}

		internal async Task Logout(CancellationToken cancellationToken)
		{
			// If the server call throws, token stays set. Only the in-memory token is cleared, and
			// the copy saved in UserSettings is left as it is, so a later Refresh or
			// GetPushNotificationsHubAcssesToken would load it again.
			await Post<PaymentEmailindReqest, object>(cancellationToken, "api/v1/logout", null);
			token = null;
		}
	}
}
