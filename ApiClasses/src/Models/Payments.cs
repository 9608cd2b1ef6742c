/*
 * Shapes for receipts, payment history, saved cards and recurring-payment switches, the basket
 * sent to start a payment, and the data returned for two payment pages. PaidPlatforms names the
 * platform in requests and receipts. PurchaseInformation pairs a Payguides value with one object
 * per named payguide. All types are plain data holders.
 */
using System;
using System.Collections.Generic;

namespace SELTEVO.ApiClasses
{
    public enum ResultType
    {
        Default,
        Html,
        Pdf,
        AsPDF
    }
    /// <summary>
    /// Lines up with Payguides by name and number (None 0, A3 1, Acquirer4 2), but the two enums
    /// are distinct types. Converting between them needs a cast, which keeps the number rather than
    /// the name.
    /// </summary>
    public enum PaidPlatforms
    {
        None,
        A3,
        Acquirer4
    }
    public class PaidPlatformDetals
    {
        public PaidPlatforms Type { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Relative address of the platform's rules document.
        /// </summary>
        public string PaidPlatformDescription { get; set; }
    }
    public class PaymentReceipt
    {
        public int OccId { get; set; }
        public string Addres { get; set; }
        public int FinId { get; set; }
        public string FinName { get; set; }
        public IEnumerable<PaymentReceiptDetals> Detals { get; set; }
        /// <summary>
        /// Base64 of the PDF when a PDF was asked for.
        /// </summary>
        public string Data { get; set; }
    }
    public class PaymentReceiptDetals
    {
        public string OrganizationName { get; set; }
        public string OrganizationInn { get; set; }
        /// <summary>
        /// decimal keeps fractional amounts exact, unlike float.
        /// </summary>
        public decimal Summ { get; set; }
        public int TypeId { get; set; }
        public PaidPlatformDetals PaidPlatform { get; set; }
        public MeteringDevice[] MeteringDevices { get; set; }
        /// <summary>
        /// Self-nesting list: a detail can hold sub-details of the same type, so a total over a
        /// receipt needs a recursive walk with a null check at each level.
        /// </summary>
        public IEnumerable<PaymentReceiptDetals> Detals { get; set; }
    }
    public class SavedCard
    {
        public PaidPlatformDetals PaidPlatform { get; set; }
        public bool SardSaved { get; set; }
        public string CardMasked { get; set; }
        public string CardPanAnonym { get; set; }
        /// <summary>
        /// Builds a new card on every read, with PaidPlatform.Type set to None and no mask, so
        /// changing the one returned does not affect later reads.
        /// </summary>
        public static SavedCard Default => new SavedCard { PaidPlatform = new PaidPlatformDetals { Type = PaidPlatforms.None } };
    }
    public class GetReccurentPaymentResponse
    {
        public IEnumerable<SavedCard> SavedCards { get; set; }
        public IEnumerable<UseReccurentPaymentStatus> UseReccurentPaymentStatuses { get; set; }
    }
    public class UseReccurentPaymentStatus
    {
        public int OccId { get; set; }
        public bool UseReccurentPayment { get; set; }
        public bool CeanCahgeUseReccurentPayment { get; set; }
        public string Addres { get; set; }
    }
    public class PaymentHistory
    {
        public int OccId { get; set; }
        public int FinId { get; set; }
        public string FinName { get; set; }
        public string OrganizationName { get; set; }
        /// <summary>
        /// Value is text here, whereas PaymentWebHistory.Value is decimal.
        /// </summary>
        public string Value { get; set; }
    }
    public class PaymentWebHistory
    {
        public int Id { get; set; }
        public int OccId { get; set; }
        public int FinId { get; set; }
        public string FinName { get; set; }
        public int ServiceTypeId { get; set; }
        public decimal Value { get; set; }
        public DateTime DateRegistered { get; set; }
        public string Bank { get; set; }
        public string TrxId { get; set; }
        public IEnumerable<PaymentWebHistoryMeter> Meters { get; set; }
        /// <summary>
        /// Base64 of the PDF when AsPDF was asked for.
        /// </summary>
        public string Data { get; set; }
    }
    public class PaymentWebHistoryMeter
    {
        public MeteringDeviceId Id { get; set; }
        public string Value { get; set; }
    }
    /// <summary>
    /// One line of a payment: the user's price beside RequeredPrice, the service, period and
    /// account it belongs to, and eight optional decimals Sch1 to Sch8.
    /// </summary>
    public class BasketRecord
    {
        public string OrganizationInn { get; set; }
        public decimal UserPrice { get; set; }
        public decimal RequeredPrice { get; set; }
        public int ServiceTypeId { get; set; }
        public int FinId { get; set; }
        public int OccId { get; set; }
        /// <summary>
        /// Nullable, so a value that was not given stays null instead of becoming 0.
        /// </summary>
        public decimal? Sch1 { get; set; }
        public decimal? Sch2 { get; set; }
        public decimal? Sch3 { get; set; }
        public decimal? Sch4 { get; set; }
        public decimal? Sch5 { get; set; }
        public decimal? Sch6 { get; set; }
        public decimal? Sch7 { get; set; }
        public decimal? Sch8 { get; set; }
    }
    public class BasketReqest
    {
        public PaidPlatforms PaidPlatform { get; set; }
        public BasketRecord BasketRecord { get; set; }
    }
    public enum Payguides
    {
        None,
        A3,
        Acquirer4
    }
    public class PurchaseInformation
    {
        /// <summary>
        /// Payguide is the field to switch on; nothing in these types ties it to which of the two
        /// payguide objects is set.
        /// </summary>
        public Payguides Payguide { get; set; }
        public A3Payguide A3Payguide { get; set; }
        public GazprombankPayguideAcquirer4 PayguideAcquirer4Data { get; set; }
    }
    public class A3Payguide
    {
        public string baseUrl { get; set; }
        public string provider { get; set; }
        public string personalAccount { get; set; }
    }
    /// <summary>
    /// Property names keep their wire spelling, lower case with underscores, so Json.NET maps them
    /// without attributes; renaming one breaks the mapping.
    /// </summary>
    public class GazprombankPayguideAcquirer4
    {
        public string baseUrl { get; set; }
        public string merch_id { get; set; }
        public string informedEmail { get; set; }
        public string o_order_id { get; set; }
        public string o_ls { get; set; }
        public string o_fin_period { get; set; }
        public string o_payment_type { get; set; }
        /// <summary>
        /// All of these are strings, while the matching Sch1 to Sch8 in BasketRecord are decimal?;
        /// any conversion between them happens outside these types.
        /// </summary>
        public string o_sch1 { get; set; }
        public string o_sch2 { get; set; }
        public string o_sch3 { get; set; }
        public string o_sch4 { get; set; }
        public string o_sch5 { get; set; }
        public string o_sch6 { get; set; }
        public string o_sch7 { get; set; }
        public string o_sch8 { get; set; }
    }
}
