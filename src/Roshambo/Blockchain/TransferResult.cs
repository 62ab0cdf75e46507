/*
 * Holds a TRANSFER_RESULT, which starts as NONE until it is set.
 */
namespace Roshambo.Blockchain
{
    public class TransferResult
    {
        public TRANSFER_RESULT value { get; set; }
        public TransferResult()
        {
            value = TRANSFER_RESULT.NONE;
        }
    }
}
