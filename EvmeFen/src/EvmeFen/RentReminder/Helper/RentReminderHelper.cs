/*
 * Builds and sends a rent reminder email from a JSON description of a rental property.
 * LaunchRentalReminderDialog deserializes the JSON into the shared rentalPropertyInfo field and
 * takes the sender, recipient, subject and payment details from EmailRequestInfo. It fills the
 * body and amount from GetRentalReminderEmailContent, sends the serialized request through
 * EmailNotificationManager and records the outcome with UtilityClass.TrackEvent. EmailRequestInfo
 * and GetRentalReminderEmailContent read the field set by the most recent launch, so they give the
 * intended result only after it. The body shows either the plain rent or, when payment is late,
 * rent and late fees multiplied by the number of overdue months.
 */
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.Common.Utility;
using EvmeFen.NotificationManager;
using EvmeFen.NotificationManager.RestClientService.RequestObjects;
using EvmeFen.RentReminder.Model;
using EvmeFen.RentReminder.Resource;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using System;
using System.Windows;
using System.Windows.Interop;

namespace EvmeFen.RentReminder.Helper
{
    public class RentReminderHelper
    {
        /// <summary>
        /// Starts as an empty object and is replaced on every LaunchRentalReminderDialog call;
        /// through the single instance, all callers share it.
        /// </summary>
        private RentalPropertyInfo rentalPropertyInfo = new RentalPropertyInfo();
        private readonly static RentReminderHelper rentReminderHelper = new RentReminderHelper();
        /// <summary>
        /// The private constructor leaves Instance as the only way to reach the helper.
        /// </summary>
        private RentReminderHelper() { }

        public static RentReminderHelper Instance
        {
            get
            {
                return rentReminderHelper;
            }
        }

        /// <summary>
        /// This function is used to send rental reminder email
        /// </summary>
        /// <param name="strRentReminderRequestContent">Rent reminder details in JSON format</param>
        /// <param name="notificationResponse">Response that is recd on sending the notification</param>
        public void LaunchRentalReminderDialog(string strRentReminderRequestContent, out string notificationResponse)
        {
            // This must come first, because the next two steps read the field it sets.
            rentalPropertyInfo = JsonConvert.DeserializeObject<RentalPropertyInfo>(strRentReminderRequestContent);
            var rentReminderContent = EmailRequestInfo;
            string rentDueAmount = string.Empty;
            rentReminderContent.EmailBody = GetRentalReminderEmailContent(out rentDueAmount);
            rentReminderContent.PaymentAmount = rentDueAmount;

            INotificationManager emailNotificationManager = new EmailNotificationManager();
            notificationResponse = string.Empty;
            // The raw response text goes back to the caller through notificationResponse, whatever
            // the result.
            bool emailResult = emailNotificationManager.SendNotification(JsonConvert.SerializeObject(rentReminderContent), true, out notificationResponse);

            // The recorded outcome is "Success" when SendNotification returns true; otherwise it
            // is the response's Canceled text if that is present, else "Failed".
            EmailRequestResponse rentalReminderResponse = JsonConvert.DeserializeObject<EmailRequestResponse>(notificationResponse);
            string strErrorReason = "Failed";
            if (rentalReminderResponse != null && !string.IsNullOrEmpty(rentalReminderResponse.Canceled))
            {
                strErrorReason = rentalReminderResponse.Canceled;
            }
            string result = emailResult ? "Success" : strErrorReason;
            UtilityClass.TrackEvent("RentReceipt:RentReminder;Sent:" + result);
        }

        /// <summary>
        /// Gets the rent reminder email body based on date, rent amount and penalty amount of the rental property
        /// </summary>
        /// <param name="rentDueAmount">Sets the rent due amount to the text that is sent with the reminder</param>
        /// <returns></returns>
        public string GetRentalReminderEmailContent(out string rentDueAmount)
        {
            // The due day is placed in the current month of DateTime.Now. Late status depends on
            // DueMonths and on today's day compared with due day plus grace days. rentDueAmount
            // receives the same formatted total that the email shows.
            string emailContent = String.Empty;
            DateTime paymentDueDateTime = DateTime.Now;
            int paymentDueDate = 1;
            int gracePeriodDays = 1;
            int numberOfMonths = 0;
            rentDueAmount = string.Empty;

            if (!string.IsNullOrEmpty(rentalPropertyInfo.RentDueDate))
            {
                // An unparseable value leaves 0, which, like an explicit 0, becomes day 1.
                int.TryParse(rentalPropertyInfo.RentDueDate, out paymentDueDate);

                if (paymentDueDate == 0)
                {
                    paymentDueDate = 1;
                }
            }

            if (!string.IsNullOrEmpty(rentalPropertyInfo.GracePeriod))
            {
                // With no grace period given the default is 1 day, but a value that is present and
                // unparseable gives 0.
                int.TryParse(rentalPropertyInfo.GracePeriod, out gracePeriodDays);
            }

            int daysInMonth = DateTime.DaysInMonth(paymentDueDateTime.Year, paymentDueDateTime.Month);

            // Clamps to the month length so the DateTime below can be built: a due day of 31 in a
            // 30-day month becomes 30.
            if (paymentDueDate > daysInMonth)
            {
                paymentDueDate = daysInMonth;
            }

            DateTime rentDueDate = new DateTime(paymentDueDateTime.Year, paymentDueDateTime.Month, paymentDueDate);
            bool latePayment = false;

            if (!string.IsNullOrEmpty(rentalPropertyInfo.DueMonths))
            {
                // An absent or unparseable DueMonths means 0 months, which is never late.
                int.TryParse(rentalPropertyInfo.DueMonths, out numberOfMonths);
            }
            // Two or more months overdue is always late; exactly one month is late only after the
            // grace window. Example: due day 5, grace 3: late on day 9, not on day 8.
            if ((numberOfMonths > 1) || ((numberOfMonths == 1) && (paymentDueDateTime.Day > (paymentDueDate) + gracePeriodDays)))
            {
                latePayment = true;
            }

            DateTime graceDate = rentDueDate.AddDays(gracePeriodDays);

            double rentAmount = 0;
            double lateFeeAmount = 0;
            double totalRentDue = 0;
            double totalLateFee = 0;

            // Unparseable amounts become 0.
            double.TryParse(rentalPropertyInfo.RentAmount, out rentAmount);
            double.TryParse(rentalPropertyInfo.LateFeesAmount, out lateFeeAmount);


            if (latePayment)
            {
                totalRentDue = rentAmount;
                totalLateFee = lateFeeAmount;
                // In this branch numberOfMonths is at least 1, so both totals scale by it.
                // Example: rent 1000, fee 50, 2 months gives rent 2000, fee 100, total 2100.
                if (numberOfMonths > 0)
                {
                    totalRentDue = numberOfMonths * rentAmount;
                    totalLateFee = numberOfMonths * lateFeeAmount;
                }

                string strRentAmount = UtilityClass.GetAmountWithCurrencySymbol(totalRentDue);
                string strLateFeeAmount = UtilityClass.GetAmountWithCurrencySymbol(totalLateFee);
                string strTotalAmount = UtilityClass.GetAmountWithCurrencySymbol(totalRentDue + totalLateFee);

                // The template takes 17 arguments in this order: due date, owner name, phone,
                // street, city, state and zip, tenant name and phone, property street, city, state
                // and zip, rent, late fee, total, and then the property street, city, state and
                // zip again.
                emailContent = String.Format(RentReminderResource.RentalReminder_Content,

                    rentDueDate.ToShortDateString(),
                    rentalPropertyInfo.OwnerName,
                    rentalPropertyInfo.OwnerPhoneNumber,
                    rentalPropertyInfo.OwnerAddressstreet,
                    rentalPropertyInfo.OwnerAddresscity,
                    (rentalPropertyInfo.OwnerAddressstate + " " + rentalPropertyInfo.OwnerAddresszipcode),
                    rentalPropertyInfo.TenantName,
                    rentalPropertyInfo.TenantPhoneNumber,
                    rentalPropertyInfo.AddressStreet,
                    rentalPropertyInfo.AddressCity,
                    (rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode),
                    strRentAmount,
                    strLateFeeAmount,
                    strTotalAmount, rentalPropertyInfo.AddressStreet, rentalPropertyInfo.AddressCity, (rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode)
                    );

                rentDueAmount = strTotalAmount;
            }
            else
            {
                // Not late: the fee slot shows zero and the total slot repeats the single month's
                // rent, so both branches fill the same template.
                lateFeeAmount = 0;
                string strRentAmount = UtilityClass.GetAmountWithCurrencySymbol(rentAmount);
                string strLateFeeAmount = UtilityClass.GetAmountWithCurrencySymbol(lateFeeAmount);

                emailContent = String.Format(RentReminderResource.RentalReminder_Content,

                    rentDueDate.ToShortDateString(),
                    rentalPropertyInfo.OwnerName,
                    rentalPropertyInfo.OwnerPhoneNumber,
                    rentalPropertyInfo.OwnerAddressstreet,
                    rentalPropertyInfo.OwnerAddresscity,
                    (rentalPropertyInfo.OwnerAddressstate + " " + rentalPropertyInfo.OwnerAddresszipcode),
                    rentalPropertyInfo.TenantName,
                    rentalPropertyInfo.TenantPhoneNumber,
                    rentalPropertyInfo.AddressStreet,
                    rentalPropertyInfo.AddressCity,
                    (rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode),
                    strRentAmount,
                    strLateFeeAmount,
                    strRentAmount,
                    rentalPropertyInfo.AddressStreet, rentalPropertyInfo.AddressCity, (rentalPropertyInfo.AddressState + " " + rentalPropertyInfo.AddressZipcode)
                    );

                rentDueAmount = strRentAmount;
            }
            return emailContent;
        }

        /// <summary>
        /// Builds a new EmailRequest from the current rentalPropertyInfo on each read; the body and
        /// amount are left for the caller to set.
        /// </summary>
        public EmailRequest EmailRequestInfo
        {
            get
            {
                EmailRequest emailRequest = new EmailRequest
                {
                    FromEmail = rentalPropertyInfo.OwnerEmailID,
                    FromName = rentalPropertyInfo.OwnerName,
                    ToEmail = rentalPropertyInfo.TenantEmailID,
                    ToName = rentalPropertyInfo.TenantName,
                    Subject = rentalPropertyInfo.EmailSubject,
                    HasPayment = rentalPropertyInfo.HasPayment,
                    PaymentURL = rentalPropertyInfo.PaymentURL
                };
                return emailRequest;
            }
        }

        /// <summary>
        ///   Displays a window as a dialog
        /// </summary>
        /// <param name="windowToShow"></param>
        private static void ShowDialog(Window windowToShow)
        {
            try
            {
                // Registers the window's handle with the app manager before the modal loop and
                // clears it afterwards. EnsureHandle creates the handle before the window is
                // shown. DimWindow(false) runs before the dialog and DimWindow(true) after it.
                IQWAppManager appMgr = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");

                appMgr.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());
                appMgr.DimWindow(false);
                windowToShow.ShowDialog();
                appMgr.DimWindow(true);
                appMgr.SetManagedChildWindow(System.IntPtr.Zero);
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and swallowed; if it happens partway,
                // the later DimWindow and handle reset do not run.
                IErrorReport errorLogger = IoC.Resolve<IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport");
                errorLogger.LogData("RentReminderHelper::ShowDialog - " + ex.Message, logType.DialogBoxLog);
            }
        }
    }
}
