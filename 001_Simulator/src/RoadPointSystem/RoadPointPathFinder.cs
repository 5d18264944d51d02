/*
 * Holds a road point graph as a scene component, forwards editing and JSON import and export to
 * RoadPoints, and draws gizmos for the graph and for shapes and paths set by callers. Each Set
 * method only stores a position, and the matching draw flag decides whether OnDrawGizmos shows it.
 * The draw flags are not saved with the object, so they come back at their initial values on
 * reload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RoadPointSystem
{
	public class RoadPointPathFinder : MonoBehaviour
	{
		public RoadPoints	roadPoints = new RoadPoints();

		[NonSerialized]
		[HideInInspector]
		public bool drawGizmo = true;
		[NonSerialized]
		[HideInInspector]
		public bool drawLine = false;
		[NonSerialized]
		[HideInInspector]
		public bool drawRound = false;
		[NonSerialized]
		[HideInInspector]
		public bool drawBox = false;
		[NonSerialized]
		[HideInInspector]
		public bool drawStartBox = false;
		[NonSerialized]
		[HideInInspector]
		public bool drawGoalBox = false;
		[NonSerialized]
		[HideInInspector]
		public bool drawPath = false;

		private Vector3 linePoint1 = Vector3.zero;
		private Vector3 linePoint2 = Vector3.zero;

		private Vector3 roundPos = Vector3.zero;
		private float radious;

		private Vector3 boxPoint1 = Vector3.zero;
		private Vector3 boxPoint2 = Vector3.zero;

		private Vector3 startPoint = Vector3.zero;
		private Vector3 goalPoint = Vector3.zero;

		List<Vector3> pathList = new List<Vector3>();

		/// <summary>
		/// Road points are drawn whenever drawGizmo is on; every other layer also needs its own
		/// flag.
		/// </summary>
		void OnDrawGizmos()
		{
			if(drawGizmo)
			{
				DrawRoadPoints();

				DrawLine();

				DrawRound();

				DrawBox();

				DrawStartBox();

				DrawGoalBox();

				DrawPath();
			}
		}

		private void DrawRoadPoints()
		{
			List<RoadPoint> pointList = roadPoints.GetPoints();	

			for(int i = 0; i < pointList.Count; ++i)
			{
				RoadPoint point = pointList[ i ];

				// Bit 0x01 adds green and bit 0x02 adds blue, so a point with both is (0, 0.5,
				// 0.5) and one with neither is black.
				Color color = new Color(0.0f, 0.0f, 0.0f);
				if((point.bitFlag & 0x01) > 0)
				{
					color.g += 0.5f;  
				}
				if((point.bitFlag & 0x02) > 0)
				{
					color.b += 0.5f;
				}
				Gizmos.color = color;			

				Vector3 position = new Vector3((float)point.position.x, (float)point.position.y + 0.2f, (float)point.position.z);

				Gizmos.DrawCube(position, Vector3.one);

				// Points whose link list is still null are drawn without links.
				if(point.linkNode == null)
				{
					continue;
				}

				// A link stored on both ends is drawn once from each end.
				for(int j = 0; j < point.linkNode.Count; ++j)
				{
					Gizmos.color = new Color(1.0f, 0.65f, 0.0f);
					Vector3 linkPos = new Vector3((float)point.linkNode[ j ].position.x, (float)point.linkNode[ j ].position.y + 0.2f, (float)point.linkNode[ j ].position.z);
					Gizmos.DrawLine(position, linkPos);
				}
			}
		}

		public void SetLinePosition(Vector3 _point1, Vector3 _point2)
		{
			linePoint1 = _point1;
			linePoint2 = _point2;
		}

		private void DrawLine()
		{
			if(drawLine == false)
				return;

			Gizmos.color = new Color(1.0f, 0.0f, 0.0f);
			Gizmos.DrawLine(linePoint1, linePoint2);
		}

		public void SetMousePosition(Vector3 _roundPos, float _radious)
		{
			roundPos = _roundPos;
			radious = _radious;
		}
			
		private void DrawRound()
		{
			if(drawRound == false)
				return;

			Gizmos.color = new Color(0.3f, 0.8f, 0.0f);
			Gizmos.DrawWireSphere(roundPos, radious);
		}

		public void SetBoxPosition(Vector3 _point1, Vector3 _point2)
		{
			boxPoint1 = _point1;
			boxPoint2 = _point2;
		}

		private void DrawBox()
		{
			if(drawBox == false)
				return;

			// Corners may come in any order; min and max give the same rectangle in the XZ plane,
			// drawn at the first corner's height plus 0.2.
			float positionY = boxPoint1.y + 0.2f;
			float minX = boxPoint1.x < boxPoint2.x ? boxPoint1.x : boxPoint2.x;
			float maxX = boxPoint1.x > boxPoint2.x ? boxPoint1.x : boxPoint2.x;

			float minZ = boxPoint1.z < boxPoint2.z ? boxPoint1.z : boxPoint2.z;
			float maxZ = boxPoint1.z > boxPoint2.z ? boxPoint1.z : boxPoint2.z;

			Vector3 p1 = Vector3.zero;
			Vector3 p2 = Vector3.zero;

			Gizmos.color = new Color(1.0f, 0.0f, 0.0f);

			p1 = new Vector3(minX, positionY, minZ);
			p2 = new Vector3(maxX, positionY, minZ);
			Gizmos.DrawLine(p1, p2);

			p1 = new Vector3(maxX, positionY, minZ);
			p2 = new Vector3(maxX, positionY, maxZ);
			Gizmos.DrawLine(p1, p2);

			p1 = new Vector3(maxX, positionY, maxZ);
			p2 = new Vector3(minX, positionY, maxZ);
			Gizmos.DrawLine(p1, p2);

			p1 = new Vector3(minX, positionY, maxZ);
			p2 = new Vector3(minX, positionY, minZ);
			Gizmos.DrawLine(p1, p2);
		}

		public void SetStartPosition(Vector3 _point)
		{
			startPoint = _point;
		}

		public void SetGoalPosition(Vector3 _point)
		{
			goalPoint = _point;
		}

		private void DrawStartBox()
		{
			if(drawStartBox == false)
				return;

			Gizmos.color = new Color(0.8f, 0.0f, 0.0f);
			Gizmos.DrawSphere(startPoint, 1.5f);
		}

		private void DrawGoalBox()
		{
			if(drawGoalBox == false)
				return;

			Gizmos.color = new Color(0.5f, 0.5f, 1.0f);
			Gizmos.DrawSphere(goalPoint, 1.5f);
		}			

		/// <summary>
		/// Copies into Unity vectors, so drawing never reads the caller's list afterwards.
		/// </summary>
		public void SetDrawPath(List<Vector3d> path)
		{
			pathList.Clear();
			for(int i = 0; i < path.Count; ++i)
			{
				pathList.Add(path[ i ].unityVector3);
			}
		}

		private void DrawPath()
		{
			// Needs at least two points, since each line joins a point to the one before it,
			// raised 0.4.
			if(drawPath == false || pathList.Count == 0)
				return;

			Gizmos.color = Color.cyan;
			for(int i = 1; i < pathList.Count; ++i)
			{
				Vector3 lineStart = pathList[ i - 1 ];
					lineStart.y += 0.4f;
				Vector3 lineEnd = pathList[ i ];
					lineEnd.y += 0.4f;
				Gizmos.DrawLine(lineStart, lineEnd);
			}
		}

		/// <summary>
		/// The new point is linked both ways to every existing point that shares a flag bit and
		/// lies within linkDistance.
		/// </summary>
		public void MakeRP(Vector3 position, int bitFlag, float linkDistance)
		{
			roadPoints.MakeRP(Vector3d.Convert(position), bitFlag, linkDistance);
		}

		public void DeleteRP(Vector3 startPos, Vector3 endPos)
		{
			roadPoints.DeleteRP(Vector3d.Convert(startPos), Vector3d.Convert(endPos));
		}

		public void MakeEdge(RoadPoint rp1, RoadPoint rp2)
		{
			roadPoints.MakeEdge(rp1, rp2);
		}

		public void DeleteEdge(Vector3 startPos, Vector3 endPos)
		{
			roadPoints.DeleteEdge(Vector3d.Convert(startPos), Vector3d.Convert(endPos));
		}

		public RoadPoint GetNearRP(Vector3 pos, double maxDist)
		{
			return roadPoints.GetNearRP(Vector3d.Convert(pos), maxDist);
		}

		/// <summary>
		/// Refreshes nodeIndex and linkIndex from the live links, the form JSON export writes;
		/// RoadPointLoad rebuilds the links from the indices.
		/// </summary>
		public void RoadPointSave()
		{
			roadPoints.LinkToIndex();
		}

		public void RoadPointLoad()
		{
			roadPoints.IndexToLink();			
		}

		public void JsonImport(string filePath)
		{
			String jsonString = String.Empty;
			// Encoding.Unicode is UTF-16, the same encoding JsonExport writes.
			using(StreamReader sr = new StreamReader(filePath, System.Text.Encoding.Unicode))
			{
				jsonString = sr.ReadToEnd();
				sr.Close();
			}

			// A file that fails to read or parse leaves the graph as it was.
			RoadPoints imported = (RoadPoints)fastJSON.JSON.ToObject<RoadPoints>(jsonString);
			// Links are rebuilt on the new graph before it replaces the current one.
			imported.IndexToLink();
			roadPoints = imported;
		}

		public void JsonExport(string filePath)
		{
			// Import rebuilds links from linkIndex, so the indices are refreshed from the live
			// links before writing.
			roadPoints.LinkToIndex();

			String jsonString = String.Empty;
			jsonString = fastJSON.JSON.ToNiceJSON(roadPoints);
			// Passing false overwrites any existing file.
			using(StreamWriter writer = new StreamWriter(filePath, false, System.Text.Encoding.Unicode))
			{
				writer.WriteLine(jsonString);
				writer.Close();
			}
		}
	}
}
