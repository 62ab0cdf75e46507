/*
 * Reads card supply figures from the cards contract over Ethereum JSON-RPC and caches them in
 * static fields. UpdateSupply starts one coroutine per card type, and each launches a total-supply
 * query and a minted-supply query on the registered Instance, so Awake must run before any call.
 * All queries share one in-flight counter, so each waiting coroutine finishes only when every
 * outstanding query has returned.
 */
using System.Collections;
using System.Collections.Generic;
using Blockchain.Contracts.RPS.ContractDefinition;
using Nethereum.JsonRpc.UnityClient;
using Nethereum.RPC.Eth.DTOs;
using Nethereum.Unity.Contracts;
using UnityEngine;
using UnityEngine.Assertions;
using static RSBE;

namespace Roshambo.Blockchain{

	public class CardFunctions : MonoBehaviour
	{

		private static string cards_contract = ContractService.cardContractAddress;
		public static CardFunctions Instance;
		private static string _url = Static.ethNetworkURL;

		public static int EachSupply = 0;
		public static Dictionary<TYPE,int> minted = new Dictionary<TYPE, int>{{TYPE.ROCK,0},{TYPE.PAPER,0},{TYPE.SCISSORS,0}};

        /// <summary>
        /// Number of queries in flight across all coroutines; incremented when a query starts and
        /// decremented after its result is handled.
        /// </summary>
        private static int routinesRunning = 0;

	
		// Use this for initialization
		void Awake ()
		{
			// Only the first instance registers; later ones leave the static reference unchanged.
			if (!Instance) {
				Instance = this;
			}
		}
		
		void Start()
		{
			UpdateSupply();
		}

	    public static IEnumerator EachTokenSupply()
	    {
	        routinesRunning++;

	        var queryRequest = new QueryUnityRequest<Supply_of_each_tokenFunction, Supply_of_each_tokenOutputDTOBase>(_url, cards_contract);
        
	        yield return queryRequest.Query(new Supply_of_each_tokenFunction(){},cards_contract);
	        // The on-chain integer is narrowed to int, so a value above int.MaxValue would not
	        // fit. A failed query leaves the earlier supply in place.
	        if (queryRequest.Result != null)
	            EachSupply = (int)queryRequest.Result.ReturnValue1;

	        routinesRunning--;
	    }

	    public static IEnumerator MintedSupply(TYPE type) {
	        routinesRunning++;
	        var intType = TypeToInt(type);
	        var queryRequest = new QueryUnityRequest<Minted_supply_tokenFunction, Minted_supply_tokenOutputDTOBase>(_url, cards_contract);

	        // The current season and the numeric card type are sent as the query arguments.
	        yield return queryRequest.Query(new Minted_supply_tokenFunction() {
		        ReturnValue1 = Static.season,
		        ReturnValue2 = intType
	        }, cards_contract);
	        // A null result throws here; the catch logs it and keeps the previous count for this
	        // type.
	        try
	        {
		        minted[type] = (int)queryRequest.Result.ReturnValue1;

	        }
	        catch 
	        {
		        Debug.LogError("Minted Supply returned null on chain for " + TypeToName(type));
	        }
 
	        routinesRunning--;
        }

	    public static IEnumerator UpdateSupply(TYPE type)
	    {
		    Instance.StartCoroutine(EachTokenSupply());
		    Instance.StartCoroutine(MintedSupply(type));

		    // Polls once per frame until the shared counter reaches zero, which includes queries
		    // started for other types.
		    while (routinesRunning > 0)
		    {
			    yield return null;
		    }
	    }

	    public static void UpdateSupply()
	    {
		    Instance.StartCoroutine(UpdateSupply(TYPE.ROCK));
		    Instance.StartCoroutine(UpdateSupply(TYPE.PAPER));
		    Instance.StartCoroutine(UpdateSupply(TYPE.SCISSORS));
	    }


	    /// <summary>
	    /// Remaining supply for a type; for example, EachSupply 100 with 30 minted for ROCK gives
	    /// 70.
	    /// </summary>
	    public static int getTotalSupply(TYPE type)
	    {
		    return EachSupply - minted[type];
	    }
	
	}
}
