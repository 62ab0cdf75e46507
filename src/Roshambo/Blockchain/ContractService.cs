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
        public static string cardContractAddress = "0x5c4b2e5f3a1d6f0e9a7b8c2d1e4f6a3b9c0d7e21";
        public static string marketContractAddress = "0x8f1e2d3c4b5a69788796a5b4c3d2e1f0a9b8c7d6";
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
                Gas = gas.Value,
                GasPrice = gasPrice?.Value,
                AmountToSend = value.Value,
            };
            return transfer.CreateTransactionInput(starContractAddress);
        }
    }
}
