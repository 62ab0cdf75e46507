/*
 * Buys a card from the market contract with a Unity coroutine. BuyCardFromAdmin signs a
 * BuyCardFromAdmin call with the configured private key, attaches cardPrice as the value, sends it
 * to the market contract address, and invokes the callback only if sending succeeded. The method
 * is static and returns an IEnumerator, so it only advances when something like StartCoroutine
 * drives it.
 */
using UnityEngine;
using System.Collections;
using Blockchain.Contracts.MarketPlace.ContractDefinition;
using System;
using Nethereum.ABI.Model;
using System.CodeDom.Compiler;
using System.Numerics;

namespace Roshambo.Blockchain {
    public class MarketFunctions : MonoBehaviour {

        public static MarketFunctions Instance;

        /// <summary>
        /// The first instance to wake keeps Instance, and later copies leave it unchanged.
        /// </summary>
        void Awake() {
            if (!Instance) {
                Instance = this;
            }
        }

        // Use this for initialization
        void Start() {
        }
        public static BigInteger cardPrice = 500;
        static string contract = ContractService.marketContractAddress;
        static string _url = Static.ethNetworkURL;
        static int routinesRunning = 0;
        public static IEnumerator BuyCardFromAdmin(int token_type, Action callback)
        {
            // The counter is decremented before the success check, so it drops back even when the
            // send fails.
            routinesRunning++;
            var transferFunction = new BuyCardFromAdminFunction() {
                AmountToSend = cardPrice,
                Token_type = token_type,
            };
            var transactionTransferRequest = new Nethereum.JsonRpc.UnityClient.TransactionSignedUnityRequest(Static.ethNetworkURL, Static.privateKey);
            // The coroutine suspends here until the signed transaction has been submitted or has
            // failed.
            yield return transactionTransferRequest.SignAndSendTransaction(transferFunction, ContractService.marketContractAddress);
            var transactionTransferHash = transactionTransferRequest.Result;
            Debug.Log("Transfer txn hash:" + transactionTransferHash);
            routinesRunning--;
            // The callback runs only when the transaction was signed and sent.
            if (transactionTransferRequest.Exception == null)
                callback();
        }
    }
}
