/// <summary>
/// A card with an id, a type, an owner and a grid position, where -1 means the card is not placed
/// in any selection; Select and Deselect move it into and out of a slot.
/// </summary>
public class CardData {

    public int id {get; private set;}
    public RSBE.TYPE type {get; private set;}
    public string owner {get; private set;}
    public int position {get; set;}

    /// <summary>
    /// One shared sentinel instance; because its position setter is public, any change reaches
    /// every user.
    /// </summary>
    public static readonly CardData NoCard = new CardData(-1, RSBE.TYPE.NONE, "");

    public CardData(int id, RSBE.TYPE type, string owner) {
        this.id = id;
        this.type = type;
        this.owner = owner;
        this.position = -1;
    }

    public void setOwner(string newOwner) {
        this.owner = newOwner;
    }

    public void Select(int position) {
        this.position = position;
    }

    public void Deselect() {
        this.position = -1;
    }

    public override string ToString() {
        return string.Format("Card id: {0}, type {1}, position: {2}, owner: {3}", id, RSBE.TypeToName(type), position, owner);
    }
}
