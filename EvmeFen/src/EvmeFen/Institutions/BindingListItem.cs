/*
 * Defines two small enums: how an institution authenticates, and how an input field is typed.
 */
using System.Security.Cryptography;

namespace EvmeFen.Institutions
{
    public enum AuthType
    {
        CredentialAuth,
        PartnerAuth
    }
    public enum FieldType
    {
        TextType,
        PasswordType,
        UnknownType
    }
}
