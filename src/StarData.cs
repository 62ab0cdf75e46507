/// <summary>
/// Pairs a star id, fixed at construction, with an owner id that can be changed.
/// </summary>
public class StarData {
    public int id { get; private set; }
    public string ownerID;

    public StarData(int id, string ownerID) {
        this.id = id;
        this.ownerID = ownerID;
    }
}
