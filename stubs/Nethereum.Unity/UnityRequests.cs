// A small replacement of Nethereum's Unity requests (the Nethereum.Unity package) for running the
// scripts (not that package): the coroutine requests the scripts call, doing the work with
// Nethereum.Web3. Each request is a coroutine that yields null until the Nethereum task (started
// with Task.Run, off the main-thread context) ends, then sets Result or Exception; it never throws.
using System;
using System.Collections;
using System.Threading.Tasks;
using Nethereum.Contracts;
using Nethereum.Hex.HexTypes;
using Nethereum.JsonRpc.UnityClient;
using Nethereum.RPC.Eth.DTOs;
using Nethereum.Web3;
using Nethereum.Web3.Accounts;
using Newtonsoft.Json.Linq;

namespace Nethereum.JsonRpc.UnityClient
{
	public abstract class UnityRequest<TResult>
	{
		public TResult Result { get; protected set; }
		public Exception Exception { get; protected set; }

		/// <summary>Starts the work when the coroutine first runs and waits for it, one frame at a time.</summary>
		protected IEnumerator Run(Func<Task<TResult>> work)
		{
			Result = default(TResult);
			Exception = null;
			var task = Task.Run(work);
			while (!task.IsCompleted) yield return null;
			if (task.IsFaulted)
				Exception = task.Exception.InnerExceptions.Count == 1 ? task.Exception.InnerException : task.Exception;
			else if (task.IsCanceled)
				Exception = new TaskCanceledException(task);
			else
				Result = task.Result;
		}
	}

	public class EthGetBalanceUnityRequest : UnityRequest<HexBigInteger>
	{
		readonly string url;
		public EthGetBalanceUnityRequest(string url) { this.url = url; }

		public IEnumerator SendRequest(string address, BlockParameter block)
		{
			return Run(() => new Web3.Web3(url).Eth.GetBalance.SendRequestAsync(address, block ?? BlockParameter.CreateLatest()));
		}
	}

	/// <summary>A mined transaction's receipt as the Unity package gave it: Logs is a JArray.</summary>
	public class UnityTransactionReceipt
	{
		public JArray Logs { get; private set; }

		public UnityTransactionReceipt(JObject raw)
		{
			Logs = raw["logs"] as JArray ?? new JArray();
		}
	}

	/// <summary>Result is null while the transaction has no receipt yet.</summary>
	public class EthGetTransactionReceiptUnityRequest : UnityRequest<UnityTransactionReceipt>
	{
		readonly string url;
		public EthGetTransactionReceiptUnityRequest(string url) { this.url = url; }

		public IEnumerator SendRequest(string transactionHash)
		{
			return Run(async () =>
			{
				var raw = await new Web3.Web3(url).Client.SendRequestAsync<JObject>("eth_getTransactionReceipt", null, transactionHash);
				return raw == null ? null : new UnityTransactionReceipt(raw);
			});
		}
	}

	/// <summary>
	/// Signs a transaction with the private key (for the chain id the node reports, so EIP-155, or
	/// EIP-1559 when no gas price is given) and sends it raw. Result is the transaction hash.
	/// </summary>
	public class TransactionSignedUnityRequest : UnityRequest<string>
	{
		readonly string url, privateKey;

		public TransactionSignedUnityRequest(string url, string privateKey)
		{
			this.url = url;
			this.privateKey = privateKey;
		}

		async Task<Web3.Web3> SigningWeb3()
		{
			var id = (await new Web3.Web3(url).Eth.ChainId.SendRequestAsync()).Value;
			return new Web3.Web3(new Account(privateKey, id), url);
		}

		public IEnumerator SignAndSendTransaction(TransactionInput transactionInput)
		{
			return Run(async () =>
			{
				var web3 = await SigningWeb3();
				if (string.IsNullOrEmpty(transactionInput.From)) transactionInput.From = web3.TransactionManager.Account.Address;
				return await web3.TransactionManager.SendTransactionAsync(transactionInput);
			});
		}

		public IEnumerator SignAndSendTransaction<TFunction>(TFunction function, string contractAddress)
			where TFunction : FunctionMessage, new()
		{
			return Run(async () =>
			{
				var web3 = await SigningWeb3();
				return await web3.Eth.GetContractTransactionHandler<TFunction>().SendRequestAsync(contractAddress, function);
			});
		}
	}
}

namespace Nethereum.Unity.Contracts
{
	using Nethereum.ABI.FunctionEncoding.Attributes;

	/// <summary>Calls a contract's view function (eth_call) and decodes the output into TOutput.</summary>
	public class QueryUnityRequest<TFunction, TOutput> : UnityRequest<TOutput>
		where TFunction : FunctionMessage, new()
		where TOutput : IFunctionOutputDTO, new()
	{
		readonly string url, defaultAccount;

		public QueryUnityRequest(string url, string defaultAccount)
		{
			this.url = url;
			this.defaultAccount = defaultAccount;
		}

		public IEnumerator Query(TFunction function, string contractAddress, BlockParameter block = null)
		{
			return Run(() =>
			{
				if (function.FromAddress == null) function.FromAddress = defaultAccount;
				return new Web3.Web3(url).Eth.GetContractQueryHandler<TFunction>()
					.QueryDeserializingToObjectAsync<TOutput>(function, contractAddress, block ?? BlockParameter.CreateLatest());
			});
		}
	}
}
