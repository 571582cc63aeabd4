/*
 * Computes an eight-direction grid path with A*. findPath resets every node's open and closed
 * flags and both lists, then gives the start node g of zero and a diagonal-distance estimate.
 * search keeps expanding the lowest-f open node until it reaches the end node's id, or returns
 * false when none are left. buildPath then follows stored parent coordinates back to the start,
 * and the result is read through path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sorts by ascending f, so _open[0] is the cheapest candidate after sorting.
/// </summary>
public class ListSorter : IComparer<Node> {
	public int Compare(Node x, Node y)
	{
		return x.f.CompareTo(y.f);
	}
}

public class AStar
{
	private List<Node> _open;
	private List<Node> _closed;
	private List<Node> _path;
	private Grid _grid;
	private Node _endNode;
	private Node _startNode;
	public int AutoMaxIterationsMultiplier = 4;
	
	private float _straightCost = 1.0f;
	private float _diagCost = Mathf.Sqrt(2);
	
	public AStar()
	{
		_open = new List<Node>();
		_closed = new List<Node>();
	}
	
	public bool findPath(Grid grid, int maxIterations = -1)
	{
		Node [,] nodes = grid.nodes;
		
		int numCols = nodes.GetLength(0);
		int numRows = nodes.GetLength(1);
		
		for(int col=0;col<numCols;col++)
		{
			for(int row=0; row<numRows; row++)
			{
				Node node = nodes[col,row];
				// Stale flags would make search treat nodes as already seen and skip their first
				// setup.
				node.isOpen = false;
				node.isClosed = false;
			}
		}
		
		_grid = grid;
		_open.Clear();
		_closed.Clear();
		
		_startNode = _grid.startNode;
		_endNode = _grid.endNode;
		
		_startNode.g = 0;
		_startNode.h = diagonal(_startNode);
		_startNode.f = _startNode.g + _startNode.h;
		
		return search();
	}
	
	public bool search()
	{
		Node node = _startNode;
		
		while(node.id != _endNode.id)
		{
			int startX = Mathf.Max(0, node.x - 1);
			int endX = Mathf.Min(_grid.numCols - 1, node.x + 1);
			int startY = Mathf.Max(0, node.y - 1);
			int endY = Mathf.Min(_grid.numRows - 1, node.y + 1);
			
			for(int i=startX;i<=endX;i++)
			{
				for(int j=startY;j<=endY;j++)
				{
					Node test = _grid.getNode(i, j);
					if(test.id == node.id || !test.walkable) {
						continue;
					}
					
					float cost = _straightCost;
					// Moving in both axes is a diagonal step.
					if(node.x != test.x && node.y != test.y)
					{
						cost = _diagCost;
					}
					
					// Step cost scales by the target's multiplier, so a diagonal into a node with
					// multiplier 2 adds about 2.83.
					float g = node.g + cost * test.costMultiplier;
					float h = diagonal(test);
					float f = g + h;

					// Seen nodes take the new parent and scores only when f improves.
					if(test.isOpen || test.isClosed){
						if(test.f > f)
						{
							test.f = f;
							test.g = g;
							test.h = h;
							test.parentNodeCoords[0] = node.x;
							test.parentNodeCoords[1] = node.y;
						}
					}
					else{
						test.f = f;
						test.g = g;
						test.h = h;
						test.parentNodeCoords[0] = node.x;
						test.parentNodeCoords[1] = node.y;
						test.isOpen = true;
						_open.Add(test);
					}
				}
			}
			
			_closed.Add(node);
			node.isClosed = true;
			// Nothing left to expand means the end is unreachable, so no path is built.
			if(_open.Count == 0){
				return false;
			}
			
			_open.Sort(new ListSorter());
			node = _open[0];
			_open.RemoveAt(0);
		}
		
		buildPath();
		return true;
	}
	
	private void buildPath()
	{
		_path = new List<Node>();
		Node node = _endNode;
		_path.Add(node);
		while(node.id != _startNode.id)
		{
			node = _grid[node.parentNodeCoords[0], node.parentNodeCoords[1]];
			_path.Insert(0, node);
		}
	}
	
	public List<Node> path
	{
		get { return _path; }
	}
	
	private float diagonal(Node node)
	{
		float dx = Mathf.Abs(node.x - _endNode.x);
		float dy = Mathf.Abs(node.y - _endNode.y);
		float diag = Mathf.Min(dx, dy);
		float straight = dx + dy;
		// Diagonal moves cover min(dx, dy) and straight moves cover the rest, so dx 3 and dy 1
		// give 1.414 + 2 = 3.41.
		return _diagCost * diag + _straightCost * (straight - 2 * diag);
	}
	
	private float manhattan(Node node)
	{
		return (float) (Mathf.Abs(node.x - _endNode.x) * _straightCost + Mathf.Abs(node.y - _endNode.y) * _straightCost);
	}
	
	private float euclidian(Node node)
	{
		float dx = node.x - _endNode.x;
		float dy = node.y - _endNode.y;
		return (float) (Mathf.Sqrt(dx * dx + dy * dy) * _straightCost);
	}

	public void Dispose()
	{
		_open = null;
		_closed = null;
		_path = null;
		_grid = null;
	}
}
