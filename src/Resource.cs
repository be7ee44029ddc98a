/// <summary>
/// Materials that patches give and the player keeps.
/// </summary>
public class Resource {

    public enum ResourceType { Wood, Stone, Iron, Fibre }

}
