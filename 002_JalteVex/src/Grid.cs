/// <summary>
/// Fixed-size two-dimensional array of Node objects addressed by column and row, with remembered
/// start and end nodes and a Dispose that drops every reference.
/// </summary>
public class Grid
{
	private Node _startNode;

	private Node _endNode;

	public Node[,] nodes;

	private int _numCols;

	private int _numRows;

	public Grid(int numCols, int numRows)
	{
		this._numCols = numCols;
		this._numRows = numRows;
		int num = 0;
		this.nodes = new Node[this._numCols, this._numRows];
		// Fills from the last column and row backward, so ids count up from the far corner: in a 2
		// by 2 grid, (1,1) gets 0, (1,0) gets 1, (0,1) gets 2 and (0,0) gets 3.
		int col = this._numCols;
		while (--col > -1)
		{
			int row = this._numRows;
			while (--row > -1)
			{
				this.nodes[col, row] = new Node(col, row, num);
				num++;
			}
		}
	}

	public Node this[int x, int y]
	{
		get
		{
			return this.nodes[x, y];
		}
		set
		{
			this.nodes[x, y] = value;
		}
	}

	public Node getNode(int x, int y)
	{
		return this.nodes[x, y];
	}

	public void setEndNode(int x, int y)
	{
		this._endNode = this.nodes[x, y];
	}

	public void setStartNode(int x, int y)
	{
		this._startNode = this.nodes[x, y];
	}

	/// <summary>
	/// Nodes start unwalkable, so each open cell must be set here.
	/// </summary>
	public void setWalkable(int x, int y, bool value)
	{
		this.nodes[x, y].walkable = value;
	}

	public Node endNode
	{
		get
		{
			return this._endNode;
		}
	}

	public int numCols
	{
		get
		{
			return this._numCols;
		}
	}

	public int numRows
	{
		get
		{
			return this._numRows;
		}
	}

	public Node startNode
	{
		get
		{
			return this._startNode;
		}
	}

	public void Dispose()
	{
		this.nodes = null;
		this._startNode = null;
		this._endNode = null;
	}
}
