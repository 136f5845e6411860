/*
 * Enumerates eleven fields; EMAIL_ID is pinned at zero and the rest count upward, ending with
 * USERNAME at ten.
 */
namespace Intuit.Dalvevik.Quicken.Interface.App
{
#pragma warning disable 1591

    public enum eValidateField
    {
        EMAIL_ID = 0,
        PASSWORD,
        FNAME,
        LNAME,
        ADDRESS,
        CITY,
        STATE,
        ZIP,
        SECURITY_QUESTION_ANSWER,
        PHONE_NUMBER,
        USERNAME
    }
#pragma warning restore 1591
}
