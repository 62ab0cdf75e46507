using Nethereum.Contracts;
using Nethereum.Hex.HexTypes;
using Nethereum.RPC.Eth.DTOs;

namespace Roshambo.Blockchain
{
    /// <summary>
    /// Contract addresses (settings) and the star token's transfer.
    /// </summary>
    public class ContractService
    {
        public static string cardContractAddress = "0x5c4B2e5F3a1D6f0e9A7b8C2d1E4F6a3B9c0D7e21";
        public static string marketContractAddress = "0x8F1e2D3c4B5a69788796A5b4C3d2E1f0a9B8c7D6";
        public static string starContractAddress = "0x0A27A7370D14281152f7393Ed6bE963C2019F5fe";
        /// <summary>
        /// The game's account that receives the stars paid for a match.
        /// </summary>
        public static string starReceiverAddress = "0x153530734b4faa6827a81e62b8dd2401675b7411";

        /// <summary>
        /// Builds the star token's transfer(address,uint256) of amount stars from the player; it
        /// is signed when it is sent. A null gas price is left for the node to suggest.
        /// </summary>
        public TransactionInput CreateTransferTransactionInput(string from, string privateKey, HexBigInteger amount, HexBigInteger gas, HexBigInteger gasPrice, HexBigInteger value)
        {
            var transfer = new OfflineSigning.TransferFunction()
            {
                To = starReceiverAddress,
                TokenAmount = amount.Value,
                FromAddress = from,
                Gas = gas?.Value,
                GasPrice = gasPrice?.Value,
                AmountToSend = value == null ? 0 : value.Value,
            };
            return transfer.CreateTransactionInput(starContractAddress);
        }
    }
}
