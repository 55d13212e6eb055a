/*
 * Undirected weighted graph kept as plain lists of vertices and edges, with shortest routes found
 * by Dijkstra's algorithm. Each end of an edge can be disconnected on its own. The neighbour
 * lookup ignores disconnected ends. Removing a vertex disconnects it from its edges and drops any
 * edge left with no connected end. Every lookup scans the edge list linearly.
 */
namespace Fragment.Graph
{
	using System.Linq;
	using System.Collections.Generic;

	public class Graph
	{
		private List<IVertex> _vertices;
		private List<IEdge> _edges;

		public Graph()
		{
			_vertices = new List<IVertex>();
			_edges = new List<IEdge>();
		}

		public IVertex[] Vertices
		{
			get
			{
				// Returns a copy, so changing the array does not change the graph.
				return _vertices.ToArray();
			}
		}

		public IEdge[] Edges
		{
			get
			{
				return _edges.ToArray();
			}
		}

		public bool AddVertex(IVertex vertex)
		{
			if (this._vertices.Contains(vertex))
			{
				return false;
			}

			this._vertices.Add(vertex);

			return true;
		}

		public bool RemoveVertex(IVertex vertex)
		{
			if (!this._vertices.Contains(vertex))
			{
				return false;
			}

			List<IEdge> connectionsToRemove = new List<IEdge>();
			foreach (var edge in _edges)
			{
				if (edge.IsFirstVertexConnected() && edge.FirstVertex == vertex)
				{
					edge.DisconnectFirstVertex();
				}
				if (edge.IsSecondVertexConnected() && edge.SecondVertex == vertex)
				{
					edge.DisconnectSecondVertex();
				}
				// This also catches edges whose two ends were already disconnected before this
				// call. Edges that keep one connected end stay in the graph.
				if (!edge.IsFirstVertexConnected() && !edge.IsSecondVertexConnected())
				{
					connectionsToRemove.Add(edge);
				}
			}

			// Removal waits until after the loop, because the edge list cannot change while it is
			// being enumerated.
			this.RemoveEdges(connectionsToRemove.ToArray());

			return this._vertices.Remove(vertex);
		}

		public bool AddEdge(IEdge edge)
		{
			if (this._edges.Contains(edge))
			{
				return false;
			}

			this._edges.Add(edge);

			return true;
		}

		public bool RemoveEdge(IEdge edge)
		{
			return this._edges.Remove(edge);
		}

		public void RemoveEdges(params IEdge[] edges)
		{
			foreach (IEdge edge in edges)
			{
				this.RemoveEdge(edge);
			}
		}

		public bool AreBothVerteciesConnected(IEdge edge, IVertex firstVertex, IVertex secondVertex)
		{
			return edge.FirstVertex == firstVertex && edge.SecondVertex == secondVertex || edge.FirstVertex == secondVertex && edge.SecondVertex == firstVertex;
		}

		public void ClearGraph()
		{
			this._edges.Clear();
			this._vertices.Clear();
		}

		public bool GetShortestPath(IVertex startPoint, IVertex endPoint, out Stack<IVertex> result)
		{
			return this.Dijkstra(startPoint, endPoint, out result);
		}

		private bool Dijkstra(IVertex startPoint, IVertex targetPoint, out Stack<IVertex> result)
		{
			// Working copy of the unvisited vertices; the graph's own list is left untouched.
			List<IVertex> tempVertices = new List<IVertex>(this._vertices);
			result = new Stack<IVertex>();

			if(!tempVertices.Contains(startPoint) || !tempVertices.Contains(targetPoint))
			{
				 return false;
			}

			Dictionary<IVertex, float> distances = new Dictionary<IVertex, float>();
			Dictionary<IVertex, IVertex> prevVertex = new Dictionary<IVertex, IVertex>();

			foreach (IVertex vertex in tempVertices)
			{
				distances.Add(vertex, float.PositiveInfinity);
				prevVertex.Add(vertex, null);
			}

			distances[startPoint] = 0;

			while (tempVertices.Count > 0)
			{
				// Ties are taken with <=, so an unreachable vertex at infinity can still be
				// picked. The infinity check below then ends the search.
				IVertex sourcePoint = this.GetVertexWithMinDistance(distances, tempVertices);

				if (sourcePoint == null)
				{
					break;
				}

				tempVertices.Remove(sourcePoint);
				
				if (sourcePoint == targetPoint)
				{
					break;
				}

				if (distances[sourcePoint] == float.PositiveInfinity)
				{
					break;
				}

				List<IVertex> allNeighbours = this.GetAllNeighbours(sourcePoint);
				foreach (IVertex neighbour in allNeighbours)
				{
					if(!tempVertices.Contains(neighbour))
					{
						continue;
					}

					// Example: a source at 3 with an edge of cost 2 to an unvisited neighbour at 7
					// lowers that neighbour to 5 and records the source as its predecessor.
					float tempDistance = distances[sourcePoint] + this.DistanceBetween(sourcePoint, neighbour);
					if (tempDistance < distances[neighbour])
					{
						distances[neighbour] = tempDistance;
						prevVertex[neighbour] = sourcePoint;
					}
				}
			}

			// Walks the predecessors back from the target, pushing each one, so popping gives the
			// route from the step after the start through to the target. The start has no
			// predecessor and is not pushed.
			for(IVertex temp = targetPoint; prevVertex[temp] != null; temp = prevVertex[temp])
			{
				result.Push(temp);
			}

			// An unreached target has no predecessor, so the stack stays empty and the result is
			// false.
			return result.Contains(targetPoint);
		}
		
		private float DistanceBetween(IVertex first, IVertex second)
		{
			// Uses the first edge that joins the pair in either direction, whatever its connection
			// flags.
			foreach (IEdge edge in this._edges)
			{
				if ((edge.FirstVertex == first && edge.SecondVertex == second) || (edge.FirstVertex == second && edge.SecondVertex == first))
				{
					return edge.Cost;
				}
			}

			return float.PositiveInfinity;
		}
		
		private List<IVertex> GetAllNeighbours(IVertex source)
		{
			List<IVertex> neighbours = new List<IVertex>();

			foreach (IEdge edge in this._edges)
			{
				// Each neighbour is listed once, even when several edges join the pair.
				if (edge.FirstVertex == source && edge.IsSecondVertexConnected() && !neighbours.Contains(edge.SecondVertex))
				{
					neighbours.Add(edge.SecondVertex);
				}
				else if (edge.SecondVertex == source && edge.IsFirstVertexConnected() && !neighbours.Contains(edge.FirstVertex))
				{
					neighbours.Add(edge.FirstVertex);
				}
			}

			return neighbours;
		}
		
		private IVertex GetVertexWithMinDistance(Dictionary<IVertex, float> distances, List<IVertex> graph)
		{
			var min = float.PositiveInfinity;
			IVertex minVertex = null;

			foreach(KeyValuePair<IVertex, float> entry in distances)
			{
				if (graph.Contains(entry.Key) && entry.Value <= min)
				{
					min = entry.Value;
					minVertex = entry.Key;
				}
			}

			return minVertex;
		}
	}
}
