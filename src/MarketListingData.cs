/*
 * Builds a read-only snapshot of a market listing from a SimpleJSON node and works out the current
 * bid from the listing's bid list. Instances come only from FromJsonNode, because the constructor
 * is private.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class MarketListingData {
	public bool bidded { get; private set; }
	public bool sold { get; private set; }

	public JSONArray bids { get; private set; }
	public int cardID { get; private set; }
	public string seller { get; private set; }
	public RSBE.TYPE cardType { get; private set; }
	public float setBidPrice { get; private set; }


	private MarketListingData() {}

	public static MarketListingData FromJsonNode(JSONNode data) {
		return new MarketListingData() {
			bidded = data["bidded"],
			sold = data["sold"],
			bids = data["currentBids"].AsArray,
			cardID = data["cardid"],
			seller = data["user_details"],
			cardType = RSBE.StringToType(data["cardtype"]),
			setBidPrice = data["setbidprice"],
		};
	}

	/// <summary>
	/// Falls back to setBidPrice while there are no bids; otherwise the last entry of bids is the
	/// current bid, so two bids of 5 and 8 give 8.
	/// </summary>
	internal float currentBid {
		get {
			if (bids.Count == 0) {
				return setBidPrice;
			}

			return bids[bids.Count-1];
		}
	}

	internal int bidCount {
		get {
			return bids.Count;
		}
	}

	public override string ToString()
	{
		return string.Format("Bidded: {0} Sold: {1} Bids: {2} ", bidded, sold, bids) + 
			string.Format("CardID: {0} Owner: {1} ", cardID, seller) + 
			string.Format("CardType: {0} SetBidPrice: {1}", cardType, setBidPrice);
	}

}
