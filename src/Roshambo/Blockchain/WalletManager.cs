/*
 * Static helpers for Ethereum accounts: reading a balance over RPC, generating a new key pair, and
 * deriving an address from a private key. CreateAccount writes the address, private key and
 * encrypted keystore JSON into Static, which is where the transfer component reads the wallet
 * address and key from.
 */
using System;
using System.Collections;
using Nethereum.Accounts;
using Nethereum.JsonRpc.UnityClient;
using Nethereum.KeyStore;
using Nethereum.Signer;
using Nethereum.Util;
using UnityEngine;

namespace Roshambo.Blockchain
{
    public class WalletManager
    {
        #region Manager Functions
        /// <summary>
        /// Reads the balance at the latest block and converts it from wei with 18 decimals, so
        /// 1500000000000000000 wei becomes 1.5. On an RPC error it throws inside the coroutine and
        /// never calls callback.
        /// </summary>
        public static IEnumerator getAccountBalance(string address, Action<decimal> callback)
        {
            var getBalanceRequest = new EthGetBalanceUnityRequest(Static.ethNetworkURL);
            yield return getBalanceRequest.SendRequest(address, Nethereum.RPC.Eth.DTOs.BlockParameter.CreateLatest());

            if (getBalanceRequest.Exception == null)
            {
                var balance = getBalanceRequest.Result.Value;
                callback.Invoke(UnitConversion.Convert.FromWei(balance, 18));
            }
            else
            {
                throw new InvalidOperationException("Get balance request failed");
            }
        }

        /// <summary>
        /// Replaces any account already held in Static. The password only encrypts the keystore
        /// JSON; the plain private key is also kept in Static.privateKey.
        /// </summary>
        public static void CreateAccount(string password)
        {
            //Create the account
            var account = EthECKey.GenerateKey();

            //Get the public address
            Static.walletAddress = account.GetPublicAddress();

            //Get private key
            Static.privateKey = account.GetPrivateKey();

            //Get the private key as bytes
            var privateKeyBytes = account.GetPrivateKeyAsBytes();

            //Create an instance of the key store service, this helps us create Geth/Mist compatible wallets
            var service = new KeyStoreService();

            //Encrypt it into JSON format to be save
            Static.encryptedJSON = service.EncryptAndGenerateDefaultKeyStoreAsJson(password, privateKeyBytes, Static.walletAddress);
        }
        #endregion

        #region Get Address from PrivateKey
        /// <summary>
        /// Logs any failure, then passes the exception on to the caller.
        /// </summary>
        public static string PublicAddressFromPrivateKey(string privateKey)
        {
            try
            {
                return EthECKey.GetPublicAddress(privateKey);
            }
            catch (Exception e)
            {
                Debug.Log("Error importing account from PrivateKey: " + e);
                throw e;
            }
        }
        #endregion
    }
}
