/// <summary>
/// Plain per-cell record for Grid holding coordinates, an id, cost values, a parent link and
/// open/closed flags; each node starts unwalkable, with a cost multiplier of 1 and all other values
/// zeroed.
/// </summary>
public class Node
{
	public int x;

	public int y;

	public float f;

	public float g;

	public float h;

	public bool walkable;

	public float costMultiplier;

	public int id;

	public int parentNodeId;

	public int[] parentNodeCoords;

	public bool isOpen;

	public bool isClosed;

	public Node(int x, int y, int id)
	{
		this.x = x;
		this.y = y;
		this.f = 0f;
		this.g = 0f;
		this.h = 0f;
		this.walkable = false;
		this.costMultiplier = 1f;
		this.id = id;
		this.parentNodeId = 0;
		this.parentNodeCoords = new int[2]
		{
			0,
			0
		};
		this.isOpen = false;
		this.isClosed = false;
	}
}
