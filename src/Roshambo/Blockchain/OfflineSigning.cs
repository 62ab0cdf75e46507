/*
 * Signs a token transfer of one unit to the star receiver without contacting a node, then logs the
 * raw signed transaction and its predicted hash. Transaction builds a Web3 over the configured key
 * and URL only to obtain a contract transaction handler for TransferFunction. TransferFunction
 * maps the call onto the transfer(address,uint256) ABI, which returns bool.
 */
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
      // The star token contract and the star receiver, as the match payment uses them.
      var contractAddress = ContractService.starContractAddress;
      var toAddress = ContractService.starReceiverAddress;
      var contractTransactionHandler = web3.Eth.GetContractTransactionHandler<TransferFunction>();
      // Nonce, gas and gas price are given by hand so signing needs no node. The result is only
      // accepted if 581 is the account's next nonce. 25 gwei converts to 25,000,000,000 wei.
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

    /// <summary>
    /// The parameter order numbers 1 and 2 fix the argument order in the encoded call data.
    /// </summary>
    [Function("transfer", "bool")]
    public class TransferFunction : FunctionMessage
    {
      [Parameter("address", "_to", 1)]
      public string To { get; set; }

      /// <summary>
      /// The value is encoded as a raw integer, so 1 means one base unit of the token.
      /// </summary>
      [Parameter("uint256", "_value", 2)]
      public BigInteger TokenAmount { get; set; }
    }
  }
}
