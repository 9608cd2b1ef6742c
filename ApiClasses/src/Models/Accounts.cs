/*
 * Request and result shapes for account calls: linked accounts with their metering devices,
 * detaching accounts, phone and payment email settings, appeals with files, push device ids and
 * stored push messages. Every type holds data only, and no member has logic.
 */
using System.Collections.Generic;

namespace SELTEVO.ApiClasses
{
    /// <summary>
    /// Its meters travel inside it as MeteringDevice items from the metering models.
    /// </summary>
    public class LinkedAccount
    {
        public int OccId { get; set; }
        public int BaseId { get; set; }
        public string Addres { get; set; }
        public string PostCode { get; set; }
        public string FinName { get; set; }
        /// <summary>
        /// Amounts are held as text, unlike the decimal sums of the payment models, so they must be
        /// parsed before any arithmetic.
        /// </summary>
        public string TotalPaid { get; set; }
        public string CurrentPaid { get; set; }
        public bool HasMetersIntelligentSystem { get; set; }
        public IEnumerable<MeteringDevice> MeteringDevices { get; set; }
    }
    public class PersonalAccountReqest
    {
        public int OccId { get; set; }
        public bool DeleteAll { get; set; }
        public int Code { get; set; }
    }
    public class DeleteLinkedAccountResult
    {
        public string Message { get; set; }
        /// <summary>
        /// True when the last account was detached and the user account went with it.
        /// </summary>
        public bool Logout { get; set; }
    }
    public class PhoneNumberInfo
    {
        public string PhoneNumber { get; set; }
        /// <summary>
        /// A per-day permission reported along with the number; nothing in this type checks dates.
        /// </summary>
        public bool CanChengePhoneNumberToday { get; set; }
    }
    public class SetPhoneReqest
    {
        public string PhoneNumber { get; set; }
    }
    public class PaymentEmailindGetResult
    {
        public int OccId { get; set; }
        public string Addres { get; set; }
        public bool UseEmailind { get; set; }
        public bool CanChengePaymentEmailindStatusToday { get; set; }
        public string PaymentEmail { get; set; }
        public bool PaymentEmailRequiaredValidate { get; set; }
        public bool CanChengePaymentEmailToday { get; set; }
    }
    public enum PaymentEmailindReqestType
    {
        Email,
        UnUsing
    }
    /// <summary>
    /// ReqestType stays at Email, the enum's zero member, when a sender leaves the field out.
    /// </summary>
    public class PaymentEmailindReqest
    {
        public int OccId { get; set; }
        public string Email { get; set; }
        public bool UseEmailind { get; set; }
        public PaymentEmailindReqestType ReqestType { get; set; }
    }
    public class AppealsReqest
    {
        public int OccId { get; set; }
        public string Addres { get; set; }
        public string PostCode { get; set; }
        public string Surname { get; set; }
        public string Name { get; set; }
        public string Secname { get; set; }
        public string PfoneNumber { get; set; }
        public string AvailableFrom { get; set; }
        public string AvailableTo { get; set; }
        public string Theme { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Files go inline in the request body: Json.NET writes each byte[] as base64 text, about
        /// four characters for every three bytes.
        /// </summary>
        public AttachedFile[] Files { get; set; }
    }
    public class AttachedFile
    {
        public string Name { get; set; }
        public byte[] Data { get; set; }
    }
    public class SetPushDiviceIdReqest
    {
        public string PushDeviceId { get; set; }
    }
    public class SetPushDiviceIdResponse
    {
        public bool Result { get; set; }
    }
    public class PushNotificationMessage
    {
        /// <summary>
        /// Marks Id as the key of the local SQLite table, so two stored messages cannot share an
        /// Id.
        /// </summary>
        [SQLite.PrimaryKey]
        public long Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Kept as text, so comparing or sorting on it goes by characters, not by time.
        /// </summary>
        public string CreateDate { get; set; }
        /// <summary>
        /// "OpenPaymentPage", "OpenSendMeterValuePage" or null.
        /// </summary>
        public string Action { get; set; }
        public int OccId { get; set; }
    }
    /// <summary>
    /// Node of a nested text tree: chaild holds sub-paragraphs of the same type, so a walk needs
    /// recursion and a null check at each level.
    /// </summary>
    public class paragraph
    {
        public string header { get; set; }
        public string text { get; set; }
        public string img { get; set; }
        public string headerImg { get; set; }
        public IEnumerable<paragraph> chaild { get; set; }
    }
}
