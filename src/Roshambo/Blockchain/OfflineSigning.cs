using System.Numerics;
using System.Threading.Tasks;
using UnityEngine;
using Nethereum.ABI.FunctionEncoding.Attributes;
using Nethereum.Contracts;
using Nethereum.Contracts.ContractHandlers;
using Nethereum.Contracts.CQS;
using Nethereum.Hex.HexTypes;
using Nethereum.Signer;
using Nethereum.Util;
using Nethereum.Web3;
using Nethereum.Web3.Accounts;

namespace Roshambo.Blockchain
{

  public class OfflineSigning
  {

    public static async Task Transaction()
    {
      var url = Static.ethNetworkURL;
      var account = new Account(Static.privateKey);
      var web3 = new Web3(account, url);
      // Both addresses are fixed, so this always signs a transfer on the same token contract to
      // the same recipient.
      var contractAddress = "0x0A27A7370D14281152f7393Ed6bE963C2019F5fe";
      var toAddress = "0x153530734b4faa6827a81e62b8dd2401675b7411";
      var contractTransactionHandler = web3.Eth.GetContractTransactionHandler<TransferFunction>();
      var transfer = new TransferFunction()
      {
        To = toAddress,
        TokenAmount = 1,
        Nonce = 581,
        Gas = 210000,
        GasPrice = Web3.Convert.ToWei(25, UnitConversion.EthUnit.Gwei)
      };

      var signedTransactionData = await contractTransactionHandler.SignTransactionAsync(contractAddress, transfer);
      Debug.Log("Signed transaction Fully offline (no need for node, providing manually the nonce, gas and gas price) is: " + signedTransactionData);

      //We can even predict the transaction hash, ready to query the network to check if it is accepted
      var predictedTransactionHash = Sha3Keccack.Current.CalculateHashFromHex(signedTransactionData);
      Debug.Log("Predicted transaction hash: " + predictedTransactionHash);
    }

    [Function("transfer", "bool")]
    public class TransferFunction : FunctionMessage
    {
      /// <summary>
      /// The order values 1 and 2 fix the ABI argument order for transfer(address,uint256).
      /// </summary>
      [Parameter("address", "_to", 1)]
      public string To { get; set; }

      [Parameter("uint256", "_value", 2)]
      public BigInteger TokenAmount { get; set; }
    }
  }
}
