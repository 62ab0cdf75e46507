/*
 * Sends a signed token transfer to an Ethereum node and tracks it through a shared result object
 * that moves from NONE to PENDING and then to SUCCESS or FAILURE. StarTransaction builds the
 * transaction once and retries submission while the result stays NONE. Once a transaction hash
 * comes back, it hands off to CheckTransactionReceiptIsMined, which polls for a receipt and
 * reports through a callback. Because that check runs as its own coroutine, StarTransaction
 * finishes while the result is still PENDING, and the final state arrives later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Nethereum.ABI.FunctionEncoding.Attributes;
using Nethereum.Contracts;
using Nethereum.Contracts.Extensions;
using Nethereum.Hex.HexConvertors.Extensions;
using Nethereum.Hex.HexTypes;
using Nethereum.JsonRpc.UnityClient;
using Nethereum.RPC.Eth;
using Nethereum.RPC.Eth.DTOs;
using Nethereum.Web3;
using UnityEngine;

namespace Roshambo.Blockchain
{
    /// <summary>
    /// NONE marks a transfer not yet submitted. StarTransaction only tries to send while the value
    /// is NONE, so a result object passed in with any other value is never sent.
    /// </summary>
    public enum TRANSFER_RESULT
    {
        NONE,
        PENDING,
        SUCCESS,
        FAILURE,
    }
    public class TransferStars : MonoBehaviour
    {
        #region Transfer Variables
        /// <summary>
        /// The URL is read from Static once, when the component is created, so later changes to
        /// Static.ethNetworkURL are not seen by this instance.
        /// </summary>
        private string _url = Static.ethNetworkURL;
        private ContractService starContractService = new ContractService();
        #endregion

        public static TransferStars Instance;
        /// <summary>
        /// This is the submission attempt limit per StarTransaction call; receipt polling has its
        /// own separate limit.
        /// </summary>
        private const int ATTEMPT_MAX = 3;

        private void Awake()
        {
            // Keeps the first instance to wake, so later instances leave Instance pointing at the
            // earlier one.
            if (!Instance) { Instance = this; }
        }

        public IEnumerator getStars()
        {
            yield return null;
        }

        public IEnumerator StarTransaction(TransferResult result, int stars)
        {
            // Each transfer counts its own attempts.
            int attempts = 0;
            // Build the transaction
            TransactionInput transactionInput = starContractService.CreateTransferTransactionInput(Static.walletAddress, Static.privateKey,
                                                                                                   new HexBigInteger(stars), new HexBigInteger(50000), null, new HexBigInteger(0));
            Debug.Log("Tx input data: " + transactionInput.Data);
            // Create memory for and set up the transaction request
            TransactionSignedUnityRequest request;
            // Exits once a submission succeeds (value becomes PENDING) or after three failures.
            // For example, fail, fail, succeed sends three requests, with a one-second pause after
            // each failure.
            while ((result.value == TRANSFER_RESULT.NONE) && (attempts < ATTEMPT_MAX))
            {
                if (attempts > 0)
                {
                    Debug.Log("Retrying Star Transfer");
                }
                attempts++;
                // A fresh request per attempt keeps one attempt's Exception and Result from being
                // read on the next.
                request = new TransactionSignedUnityRequest(_url, Static.privateKey);
                Debug.Log("Sending Star transaction...");
                // Sign and send the signed transaction to the blockchain node to be included in a block and executed
                yield return request.SignAndSendTransaction(transactionInput);

                // Await the response and continue
                if (request.Exception == null)
                {
                    // Setting PENDING ends the retry loop; the callback below later overwrites it.
                    result.value = TRANSFER_RESULT.PENDING;
                    // Show the transaction hash
                    Debug.Log("Star tx submitted: " + request.Result);

                    // Get the transaction receipt (contains info on the status of the simulated transaction)
                    StartCoroutine(CheckTransactionReceiptIsMined(_url, request.Result,
                        (mined) =>
                        {
                            Debug.Log(mined ? "TX Success" : "TX Failed");
                            // This runs after StarTransaction has returned, and it is where a
                            // submitted transfer gets its final outcome.
                            result.value = mined ? TRANSFER_RESULT.SUCCESS : TRANSFER_RESULT.FAILURE;
                        }));
                }
                else
                {
                    Debug.LogWarning(string.Format("Error submitting Star tx:  {0} - Attempt {1}", request.Exception.Message, attempts));
                    // After the third failure this wait still happens before the loop exits.
                    yield return new WaitForSeconds(1);
                }
            }

            if (result.value == TRANSFER_RESULT.NONE)
            {
                // No submission succeeded, so the result is marked FAILURE without any receipt
                // check.
                result.value = TRANSFER_RESULT.FAILURE;
            }
        }

        #region Check Transaction
        /// <summary>
        /// Polls every two seconds and calls callback once: true when a receipt with log entries
        /// arrives, false on a request error or when polling runs out. A receipt with no logs
        /// counts as not done, so polling continues.
        /// </summary>
        public static IEnumerator CheckTransactionReceiptIsMined(string url, string txHash, Action<bool> callback)
        {
            bool mined = false;
            // Sixteen polls count this down. The seventeenth sets mined, still sends one last
            // request, and if that yields no logged receipt the loop exits to the final false
            // callback.
            int tries = 16;
            while (!mined)
            {
                if (tries > 0)
                {
                    tries--;
                }
                else
                {
                    mined = true;
                    Debug.Log("TX Check timed out");
                }
                Debug.Log("Checking receipt for: " + txHash);
                var receiptRequest = new EthGetTransactionReceiptUnityRequest(url);
                yield return receiptRequest.SendRequest(txHash);

                if (receiptRequest.Exception == null)
                {
                    // A null Result means the node has no receipt yet, so the loop waits and polls
                    // again.
                    if (receiptRequest.Result != null)
                    {
                        // Assume the transaction was included but should check for successful topics
                        if (receiptRequest.Result.Logs.HasValues)
                        {
                            int i = 0;
                            foreach (var res in receiptRequest.Result.Logs)
                            {
                                Debug.Log($"Receipt Result Log {i} : {res}");
                                i++;
                            }

                            mined = true;
                            callback.Invoke(true);
                            yield break;
                        }
                    }
                }
                else
                {
                    Debug.Log("Error checking receipt: " + receiptRequest.Exception.Message);
                    // Any RPC error ends polling at once instead of retrying.
                    callback.Invoke(false);
                    yield break;
                }
                yield return new WaitForSeconds(2);
            }
            callback.Invoke(false);
        }
        #endregion
    }
}
