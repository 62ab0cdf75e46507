/*
 * Immutable record of one played card: its type, number and UTC-adjusted timestamp. FromDictionary
 * reads card_type, card_number and timestamp from a round entry, and MatchData uses the timestamps
 * to order moves and the types to decide rounds.
 */
using System;
using System.Collections.Generic;

public class MoveData {
    public RSBE.TYPE type { get; }
    public int cardID { get; }
    public DateTime timeStamp { get ; }

    public MoveData(RSBE.TYPE type, int cardID, DateTime timeStamp) {
        this.type = type;
        this.cardID = cardID;
        this.timeStamp = timeStamp;
    }

    public static MoveData FromDictionary(Dictionary<string, object> data) {
        return new MoveData(RSBE.StringToType(data["card_type"] as string), Convert.ToInt32(data["card_number"]), DateTime.Parse(data["timestamp"] as string, null, System.Globalization.DateTimeStyles.AdjustToUniversal));
    }

    public override string ToString()
    {
        return String.Format("Move: {0} {1} at {2}", type, cardID, timeStamp);
    }
}
