/*
 * Finds a shortest path between top cells with A*. Each step costs 1, and the Manhattan distance
 * to the goal is the estimate. The open list is scanned linearly for the lowest total cost, and
 * the closed list records cells already expanded. Successors are a cell's neighbours that are in
 * CellMarker.MovementGrid or are CellMarker.Center. On success, Solution holds the chain from
 * start to goal, found by following Parent links backwards; the static Cycles counts the loop
 * passes of the latest search.
 */
using UnityEngine;
using System.Collections;

/// A* search over the top cells: a step goes to a neighbour inside CellMarker.MovementGrid (or the Center).
public class AStar
{
	public static int Cycles;
	
	/// AStarNode2D from start to goal, empty if there is no path
	public ArrayList Solution = new ArrayList();
	
	public void FindPath(AStarNode2D start, AStarNode2D goal)
	{
		Solution.Clear();
		Cycles = 0;
		
		ArrayList open = new ArrayList();
		ArrayList closed = new ArrayList();
		
		// The first node gets cost 0 and points at the goal node, so the goal's X and Y drive
		// every estimate. The start cell itself is not checked against MovementGrid.
		AStarNode2D first = new AStarNode2D(null, goal, 0, start.X, start.Y);
		first.cell = start.cell;
		open.Add(first);
		
		while (open.Count > 0)
		{
			Cycles++;
			
			AStarNode2D current = (AStarNode2D)open[0];
			foreach (AStarNode2D n in open)
			{
				if (n.TotalCost < current.TotalCost) current = n;
			}
			open.Remove(current);
			
			// The goal is matched by cell, not by coordinates.
			if (current.cell == goal.cell)
			{
				for (AStarNode2D n = current; n != null; n = n.Parent)
				{
					Solution.Insert(0, n);
				}
				return;
			}
			
			closed.Add(current.cell);
			
			foreach (AStarNode2D next in current.GetSuccessors())
			{
				if (closed.Contains(next.cell)) continue;
				
				AStarNode2D known = null;
				foreach (AStarNode2D n in open)
				{
					if (n.cell == next.cell) known = n;
				}
				if (known != null)
				{
					// A node already open with equal or lower cost is kept, and a costlier one is
					// replaced by the new node.
					if (known.Cost <= next.Cost) continue;
					open.Remove(known);
				}
				open.Add(next);
			}
		}
	}
}

public class AStarNode2D
{
	public AStarNode2D Parent;
	public AStarNode2D GoalNode;
	public float Cost;
	public int X;
	public int Y;
	public CellMarker cell;
	
	public AStarNode2D(AStarNode2D parent, AStarNode2D goalNode, float cost, int x, int y)
	{
		Parent = parent;
		GoalNode = goalNode;
		Cost = cost;
		X = x;
		Y = y;
	}
	
	/// Manhattan distance to the goal
	public float GoalEstimate
	{
		get { return GoalNode == null ? 0 : Mathf.Abs(X - GoalNode.X) + Mathf.Abs(Y - GoalNode.Y); }
	}
	
	public float TotalCost
	{
		get { return Cost + GoalEstimate; }
	}
	
	public ArrayList GetSuccessors()
	{
		ArrayList successors = new ArrayList();
		foreach (CellMarker c in cell.Neighbours)
		{
			if (!CellMarker.MovementGrid.Contains(c) && c != CellMarker.Center) continue;
			
			AStarNode2D n = new AStarNode2D(this, GoalNode, Cost + 1, c.X, c.Y);
			n.cell = c;
			successors.Add(n);
		}
		return successors;
	}
}
