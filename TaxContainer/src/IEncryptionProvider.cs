/*
 * Contract for turning a whole byte array into its encrypted form and back again.
 */
namespace Intuit.Dalvevik.Wte.TaxContainer
{
    public interface IEncryptionProvider
    {
        byte[] Encrypt(byte[] byteArry);

        byte[] Decrypt(byte[] byteArry);
    }
}
