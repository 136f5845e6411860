/*
 * Builds a rent reminder email from a JSON description of a rental property, sends it through the
 * email notification manager and records whether it went out. LaunchRentalReminderDialog
 * deserializes the JSON into the shared rentalPropertyInfo field. It then reads that field back
 * through EmailRequestInfo for the sender, recipient and payment fields, and through
 * GetRentalReminderEmailContent for the body and the amount due. Both readers depend on that
 * field, so it must be set first; until then they see an empty RentalPropertyInfo. The result of
 * the send is reduced to a status word and passed to event tracking.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Intuit.VALRENO.Features.Common.Utility;
using Intuit.Dalvevik.Quicken.Interface;
using NotificationManager = Intuit.VALRENO.Features.NotificationManager;
using Intuit.VALRENO.Features.RentReminder.Model;
using Newtonsoft.Json;
using Intuit.VALRENO.Features.RentReminder.Resource;

namespace Intuit.VALRENO.Features.RentReminder.Helper
{
    /// <summary>
    /// Class to hold the RentalReminder module
    /// </summary>
    public class RentReminderHelper
    {
        /// <summary>
        /// Single shared instance, created once when the type is first used; the private
        /// constructor stops other code from making more.
        /// </summary>
        private static readonly RentReminderHelper rentReminderHelper = new RentReminderHelper();
        /// <summary>
        /// Starts as an empty object with null strings and HasPayment false, so the readers produce
        /// default dates and zero amounts instead of failing before any JSON is loaded; each launch
        /// replaces it.
        /// </summary>
        private RentalPropertyInfo rentalPropertyInfo = new RentalPropertyInfo();

        private RentReminderHelper()
        {

        }

        /// <summary>
        /// Singleton Instance of RentReminderHelper
        /// </summary>
        public static RentReminderHelper Instance
        {
            get { return rentReminderHelper; }
        }

        /// <summary>
        /// Deserializes the request JSON, fills in and sends the email, and hands the raw
        /// notification reply back through notificationResponse.
        /// </summary>
        public void LaunchRentalReminderDialog(string strRentReminderRequestContent, out string notificationResponse)
        {
            rentalPropertyInfo = JsonConvert.DeserializeObject<RentalPropertyInfo>(strRentReminderRequestContent);

            var emailNotificationReq = EmailRequestInfo;
            string tempRentDueAmount = string.Empty;
            emailNotificationReq.EmailBody = GetRentalReminderEmailContent(out tempRentDueAmount);
            emailNotificationReq.PaymentAmount = tempRentDueAmount; 

            NotificationManager.INotificationManager notificationManager = new NotificationManager.EmailNotificationManager();
            notificationResponse = string.Empty;
            var response = notificationManager.SendNotification(JsonConvert.SerializeObject(emailNotificationReq), true, out notificationResponse);

            NotificationManager.EmailRequestResponse emailResponse = null;
            // The reply may not be JSON; a parse failure is treated like no reply and leaves
            // emailResponse null.
            try
            {
                emailResponse = JsonConvert.DeserializeObject<NotificationManager.EmailRequestResponse>(notificationResponse);
            }
            catch (JsonException)
            {
                emailResponse = null;
            }
            // Status reported when the send returns false: the reply's Canceled text if it has
            // any, otherwise "Failed".
            string cancelReason = "Failed";
            if (emailResponse != null && !string.IsNullOrEmpty(emailResponse.Canceled))
            {
                cancelReason = emailResponse.Canceled;
            }

            string emailSentStatus = response ? "Success" : cancelReason;

            // Example: a successful send tracks "RentReceipt:RentReminder;Sent:Success".
            UtilityClass.TrackEvent("RentReceipt:RentReminder;Sent:" + emailSentStatus);
        }

        /// <summary>
        /// Returns the formatted email body and, through rentDueAmount, the amount due as a
        /// currency string; both come from rentalPropertyInfo and today's date.
        /// </summary>
        public string GetRentalReminderEmailContent(out string rentDueAmount)
        {
            string mailBody = string.Empty;

            DateTime currentDate = DateTime.Now;
            int dueDateDay = 1;         //Day of Month    Ex, 1, 2, 22, 23, 24
            int gracePeriodDays = 1;     //Total Grace Period 
            int pastDueMonths = 0;       //Payment Past Due (t minus 1, t minus 2, etc.)
            rentDueAmount = string.Empty;

            if (!string.IsNullOrEmpty(rentalPropertyInfo.RentDueDate))
            {
                // A failed parse sets dueDateDay to 0, which then falls back to the 1st, just like
                // an explicit 0.
                int.TryParse(rentalPropertyInfo.RentDueDate, out dueDateDay);
                if (dueDateDay == 0)
                {
                    dueDateDay = 1;
                }
            }

            if (!string.IsNullOrEmpty(rentalPropertyInfo.GracePeriod))
            {
                // An empty value keeps the one-day default, but an unparsable one leaves 0 grace
                // days.
                int.TryParse(rentalPropertyInfo.GracePeriod, out gracePeriodDays);
            }


            /// Calculation starts here

            int totalDaysInMonth = DateTime.DaysInMonth(currentDate.Year, currentDate.Month);
            // Clamps the due day to the current month so the DateTime below is valid; for example,
            // a due day of 31 in a 30-day month becomes the 30th.
            if (dueDateDay > totalDaysInMonth)
            {
                dueDateDay = totalDaysInMonth;
            }

            DateTime dueDate = new DateTime(currentDate.Year, currentDate.Month, dueDateDay);
            bool isLateFeeIncluded = false;

            if (!string.IsNullOrEmpty(rentalPropertyInfo.DueMonths))
            {
                // Missing or unparsable months count as 0, meaning nothing is past due.
                int.TryParse(rentalPropertyInfo.DueMonths, out pastDueMonths);
            }

            // Late fees apply when more than one month is owed, or when one month is owed and
            // today is past the grace window. Example: due day 5, grace 3 and one month due give a
            // fee on the 9th (9 > 8) but not on the 8th.
            if ((pastDueMonths > 1)
                || ((pastDueMonths == 1) && (currentDate.Day > dueDateDay + gracePeriodDays)))
            {
                //Include the LatFee Amount Here
                isLateFeeIncluded = true;
            }

            // Pay-by date shown in the email, which can roll into the next month; for example, the
            // 30th plus 5 grace days in a 30-day month gives the 5th of the next month.
            var currentDueDate = dueDate.AddDays(gracePeriodDays);
            
            double rentAmount = 0;
            double lateFeesAmount = 0;
            // Missing or unparsable amounts become 0.
            double.TryParse(rentalPropertyInfo.RentAmount, out rentAmount);
            double.TryParse(rentalPropertyInfo.LateFeesAmount, out lateFeesAmount);

            if (isLateFeeIncluded)
            {
                double tempRentAmount = rentAmount;
                double tempLatFeeAmount = lateFeesAmount;

                if (pastDueMonths > 0)
                {
                    // Rent and fee are scaled by the months owed. Example: rent 1000, fee 50 and
                    // two months due give 2000 rent, 100 fee and 2100 total.
                    tempRentAmount = pastDueMonths * rentAmount;
                    tempLatFeeAmount = pastDueMonths * lateFeesAmount;
                }

                string rentAmountStr = UtilityClass.GetAmountWithCurrencySymbol(tempRentAmount);
                string latefeeStr = UtilityClass.GetAmountWithCurrencySymbol(tempLatFeeAmount);
                string totalDueAmount = UtilityClass.GetAmountWithCurrencySymbol(tempRentAmount + tempLatFeeAmount);

                mailBody = string.Format(RentReminderResource.RentalReminder_Content,
                    currentDueDate.ToShortDateString(),     //Pay on/Before
                    rentalPropertyInfo.OwnerName,           //Name:
                    rentalPropertyInfo.OwnerPhoneNumber,    //Phone 
                    rentalPropertyInfo.OwnerAddressstreet,  //Property Address
                    rentalPropertyInfo.OwnerAddresscity,
                    rentalPropertyInfo.OwnerAddressstate + " " + rentalPropertyInfo.OwnerAddresszipcode,
                    rentalPropertyInfo.TenantName,          //Tenent Name
                    rentalPropertyInfo.TenantPhoneNumber,   //Tenant Phone Number
                    rentalPropertyInfo.AddressStreet,          //Property Address
                    rentalPropertyInfo.AddressCity,
                    rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode,    //Statee with Zip
                    rentAmountStr,                   // Rent Amount in $
                    latefeeStr,                      // Late Fee in $
                    totalDueAmount,                  // Total Due Amount in $ = Rent amount + Late Fee
                    rentalPropertyInfo.AddressStreet,          //Check Addressed To - Property Address
                    rentalPropertyInfo.AddressCity,
                    rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode);     //Statee with Zip

                // The caller gets the combined total, which becomes the email's PaymentAmount.
                rentDueAmount = totalDueAmount;
            }
            else
            {
                // Without a late fee the email shows a zero fee and a single month's rent as the
                // total, with no scaling by months due.
                lateFeesAmount = 0;

                string rentAmountStr = UtilityClass.GetAmountWithCurrencySymbol(rentAmount);
                string latefeeStr = UtilityClass.GetAmountWithCurrencySymbol(lateFeesAmount);

                mailBody = string.Format(RentReminderResource.RentalReminder_Content,
                    currentDueDate.ToShortDateString(),     //Pay on/Before
                    rentalPropertyInfo.OwnerName,           //Name:
                    rentalPropertyInfo.OwnerPhoneNumber,    //Phone 
                    rentalPropertyInfo.OwnerAddressstreet,  //Property Address
                    rentalPropertyInfo.OwnerAddresscity,
                    rentalPropertyInfo.OwnerAddressstate + " " + rentalPropertyInfo.OwnerAddresszipcode,
                    rentalPropertyInfo.TenantName,          //Tenent Name
                    rentalPropertyInfo.TenantPhoneNumber,   //Tenant Phone Number
                    rentalPropertyInfo.AddressStreet,          //Property Address
                    rentalPropertyInfo.AddressCity,
                    rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode,    //Statee with Zip
                    rentAmountStr,                   // Rent Amount in $
                    latefeeStr,                      // Late Fee in $
                    rentAmountStr,                   // Total Due Amount in $ = Rent amount + Late Fee
                    rentalPropertyInfo.AddressStreet,          //Check Addressed To - Property Address
                    rentalPropertyInfo.AddressCity,
                    rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode);     //Statee with Zip

                // Here the amount due is just the one month's rent string.
                rentDueAmount = rentAmountStr;
            }
            return mailBody;
        }



        /// <summary>
        /// Gets EmailRequestInfo
        /// </summary>
        public NotificationManager.RestClientService.RequestObjects.EmailRequest EmailRequestInfo
        {
            // Builds a new request from the current rentalPropertyInfo on every read; the body and
            // payment amount are filled in afterwards by the caller.
            get
            {
                var emailReq = new NotificationManager.RestClientService.RequestObjects.EmailRequest
                {
                    FromEmail = rentalPropertyInfo.OwnerEmailID,
                    FromName = rentalPropertyInfo.OwnerName,
                    ToEmail = rentalPropertyInfo.TenantEmailID,
                    ToName = rentalPropertyInfo.TenantName,
                    Subject = rentalPropertyInfo.EmailSubject,
                    HasPayment = rentalPropertyInfo.HasPayment,
                    PaymentURL = rentalPropertyInfo.PaymentURL
                };

                return emailReq;
            }
        }

        /// <summary>
        /// To show Dialog
        /// </summary>
        /// <param name="windowToShow"></param>
        private static void ShowDialog(Window windowToShow)
        {
            try
            {
                var appManager = IoC.Resolve<Dalvevik.Quicken.Capabilities.App.IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

                // EnsureHandle creates the Win32 handle before the window is shown, so the app
                // manager can register it as its managed child for the length of the modal dialog.
                appManager.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());
                // DimWindow(false) runs before the modal call and DimWindow(true) after it, with
                // the child handle cleared last; keep these calls paired around ShowDialog.
                appManager.DimWindow(false);
                windowToShow.ShowDialog();
                appManager.DimWindow(true);
                appManager.SetManagedChildWindow(IntPtr.Zero);
            }
            catch (Exception exception)
            {
                // Any exception from resolving, registering or showing the window is logged with
                // its message and not rethrown.
                IoC.Resolve<Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport")
                    .LogData("RentReminderHelper::ShowDialog - " + exception.Message, Dalvevik.Quicken.Interface.ErrorReport.logType.QWLogError);
            }
        }
    }
}
