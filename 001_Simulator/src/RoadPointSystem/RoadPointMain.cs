/*
 * Finds routes over a graph of road points, taken from a scene RoadPointPathFinder on a client or
 * cloned from cached map data on a server; InitRoadPoint then numbers the points and sizes the
 * search buffers. SearchPath snaps both ends to road points and runs a queue-driven cost
 * relaxation that can add other teams' power scores as cost. It can then smooth the route through
 * NavGridService and split long legs. When the raw route is returned it is the member resultPath,
 * which the next search clears. Power-score calls return -1 until a team count is set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NavMeshPlus.Plugin;
using RoadPointSystem;

namespace RoadPointSystem
{
	public class RoadPointMain
	{
		private RoadPoints roadPoints = null;
		private NavGridService navService = null;

		private RoadPointPathFinder roadPointPathFinder = null;

		// 팀 점령 추가 점수 탐색
		private int powerScoreTeamCnt;

		private List<Vector3d> resultPath = new List<Vector3d>();
		private List<Vector3d> simplifyPath = new List<Vector3d>();
		private List<Vector3d> divideTmp = new List<Vector3d>(); 
		private List<RoadPoint> rpList;

		/// <summary>
		/// Flag mask for the current search; a node's links are followed only when its bitFlag
		/// shares a bit with this mask.
		/// </summary>
		private int	  canPropertie;
		/// <summary>
		/// Per-node cost from the start, with 0 meaning not yet reached; reverseArray holds each
		/// node's predecessor, and -1 at the start.
		/// </summary>
		private double[] weightArray;
		private int[] reverseArray;
		private Queue<int> searchQue = new Queue<int>();

		public RoadPointMain()
		{			
		}

		/// <summary>
		/// Only when InitRoadPointClient found a RoadPointPathFinder is the path handed over for
		/// gizmo drawing.
		/// </summary>
		private void SetDrawPath(List<Vector3d> pathList)
		{
			if(roadPointPathFinder != null)
			{
				roadPointPathFinder.SetDrawPath(pathList);
				roadPointPathFinder.drawPath = true;
			}
		}

		public bool hasRoadPoints()
		{
			if( this.roadPoints == null )
				return false;
			else
				return true;
		}

		public void InitRoadPointClient()
		{
			roadPointPathFinder = UnityEngine.Object.FindObjectOfType<RoadPointPathFinder>();

			if(roadPointPathFinder != null)
			{
				roadPoints = roadPointPathFinder.roadPoints;

				InitRoadPoint();
			}
		}

		public void InitRoadPointServer(int mapID)
		{

			var mapData = GridMapCache.GetGridRoadPoint(mapID);
			if(mapData == null)
			{
				MPLOG.LogWarning(string.Format("Error! GridMapCache.GetGridRoadPoint({0}) return null!", mapID), new object[0]);
				return;
			}

			roadPoints = new RoadPoints();
			// Clone copies link indices but not node references, so InitRoadPoint must follow to
			// rebuild the links.
			roadPoints.Clone(mapData);

			InitRoadPoint();
		}

		void JsonImport(string filePath)
		{
			roadPoints = null;

			String jsonString = String.Empty;
			using(StreamReader sr = new StreamReader(filePath, System.Text.Encoding.Unicode))
			{
				jsonString = sr.ReadToEnd();
				sr.Close();
			}

			// An empty file leaves roadPoints null, so hasRoadPoints reports false afterwards.
			if(jsonString == String.Empty)
			{
				return;
			}

			roadPoints = (RoadPoints)fastJSON.JSON.ToObject<RoadPoints>(jsonString);

			if(roadPoints != null)
			{
				roadPoints.IndexToLink();					
				InitRoadPoint();
			}
		}

		/// <summary>
		/// Must run after roadPoints is assigned; node indices follow list order and both search
		/// arrays are sized to the current point count, so points added later need another call.
		/// </summary>
		public void InitRoadPoint()
		{
			rpList = roadPoints.GetPoints();

			for(int i = 0; i < rpList.Count; ++i)
			{
				rpList[ i ].nodeIndex = i;
			}

			weightArray = new double[ rpList.Count ];
			reverseArray = new int[ rpList.Count ];

			roadPoints.IndexToLink();
		}

		public void SetNavService(NavGridService service)
		{
			this.navService = service;
		}

		/// <summary>
		/// Fails while no graph is loaded or for a count of zero or less; on success every point
		/// gets a new zeroed score array.
		/// </summary>
		public bool SetPowerScoreTeamCnt(int teamCnt)
		{
			if( this.roadPoints == null )
				return false;

			if(teamCnt <= 0)
				return false;
			
			this.powerScoreTeamCnt = teamCnt;
			this.roadPoints.SetPowerScoreTeamCnt(teamCnt);

			return true;
		}

		public int GetPowerScore(Vector3d _pos, int teamNum)
		{
			if(this.powerScoreTeamCnt <= 0)
			{
				return -1;
			}

			return this.roadPoints.GetPowerScore(_pos, teamNum);
		}

		public int AddPowerScore(Vector3d _pos, int teamNum, int score)
		{
			if(this.powerScoreTeamCnt <= 0)
			{
				return -1;
			}

			return this.roadPoints.AddPowerScore(_pos, teamNum, score);
		}


		public int SetPowerScore(Vector3d _pos, int teamNum, int score)
		{
			if(this.powerScoreTeamCnt <= 0)
			{
				return -1;
			}

			return this.roadPoints.SetPowerScore(_pos, teamNum, score);
		}

		/// <summary>
		/// The list is built goal-first: goalPos, then road points from goal back to start, then
		/// startPos. If either end has no nearby road point the result is only goalPos; if the
		/// search fails it is goalPos then startPos, with findPath false.
		/// </summary>
		public List<Vector3d> SearchPath(Vector3d startPos, Vector3d goalPos, 
			bool useNav, int propertie, int powerScoreTeamNUm, out bool findPath)
		{
			findPath = false;
			canPropertie = propertie;

			resultPath.Clear();

			resultPath.Add(goalPos);

			// Each end takes the point minimising its own distance plus half the distance to the
			// other end, which must stay below 100; distances 40 and 80 score 80, which qualifies.
			RoadPoint start = roadPoints.GetNearRP(startPos, goalPos, 100);
			RoadPoint goal = roadPoints.GetNearRP(goalPos, startPos, 100);

			if(start == null || goal == null)
			{	
				return resultPath;
			}

			findPath = DijkstraSearch(start.nodeIndex, goal.nodeIndex, powerScoreTeamNUm);

			resultPath.Add(startPos);

			// Smoothing needs navService from SetNavService; without a found path the raw list is
			// returned even when useNav is set.
			if(useNav)
			{
				if(findPath && resultPath.Count > 1)
				{
					Simplify();					
					DividePath();	

					SetDrawPath(simplifyPath);

					return simplifyPath;
				}
			}

			SetDrawPath(resultPath);

			return resultPath;
		}

		private void Simplify()
		{
			simplifyPath = navService.SetSimplifyPath(resultPath);
		}

		/// <summary>
		/// Legs longer than 25 get points every 15 from their start until 25 or less remains: a
		/// 50-long leg gains points at 15 and 30, then stops with 20 left.
		/// </summary>
		private void DividePath()
		{
			if(simplifyPath.Count <= 1)
				return;

			int i = 0;
			divideTmp.Clear();

			const double INTERVAL_DIST = 15;
			const double CHECK_DIST = 25;

			for(i = 1; i < simplifyPath.Count; i++)
			{
				divideTmp.Add(simplifyPath[ i - 1 ]);

				double remainDist = NkArithmeticD.Distance2DFromVec3(simplifyPath[ i - 1 ], simplifyPath[ i ]);

				if(remainDist <= CHECK_DIST)
				{
					continue;
				}

				Vector3d intervalVec = (simplifyPath[ i ] - simplifyPath[ i - 1 ]).normalized * INTERVAL_DIST;
				Vector3d nowPos = simplifyPath[ i - 1 ];

				while(remainDist > CHECK_DIST)
				{
					nowPos = nowPos + intervalVec;
					divideTmp.Add(nowPos);
					remainDist -= INTERVAL_DIST;
				}
			}

			// After the loop i equals the point count, so this appends the final point.
			divideTmp.Add(simplifyPath[ i - 1 ]);	

			simplifyPath.Clear();
			simplifyPath.AddRange(divideTmp);
		}

		/// <summary>
		/// Not a priority queue: a node is queued again whenever a cheaper cost reaches it, and the
		/// search runs until the queue empties. The goal is never queued, so no route continues
		/// through it.
		/// </summary>
		private bool DijkstraSearch(int startIndex, int goalIndex, int teamNum)
		{
			bool find = false;
			searchQue.Clear();
			searchQue.Enqueue(startIndex);
			reverseArray[ startIndex ] = -1;

			for(int i = 0; i < weightArray.Length; i++)
			{
				weightArray[ i ] = 0;
			}

			while(searchQue.Count > 0)
			{
				int index = searchQue.Dequeue();
				RoadPoint now = rpList[ index ];

				for(int i = 0; i < now.linkNode.Count; ++i)
				{
					int nextIndex = now.linkNode[ i ].nodeIndex;

					if(nextIndex == startIndex)
						continue;

					// The flag test applies to the node being left, not to the neighbour.
					if((now.bitFlag & canPropertie) == 0)
						continue;

					double temp = weightArray[ index ] + now.linkWeight[ i ];

					// For a valid team, each edge leaving a node also costs the sum of the other
					// teams' scores at that node, so higher rival scores make that route costlier.
					if(teamNum >= 0 && teamNum < powerScoreTeamCnt)
					{
						for(int j = 0; j < now.powerScore.Length; ++j)
						{
							if(j == teamNum)
								continue;

							temp += now.powerScore[ j ];
						}
					}

					if(weightArray[ nextIndex ] == 0 || weightArray[ nextIndex ] > temp)
					{
						weightArray[ nextIndex ] = temp;
						reverseArray[ nextIndex ] = index;

						if(nextIndex == goalIndex)
						{
							find = true;
						}
						else
						{
							searchQue.Enqueue(nextIndex);
						}
					}
				}
			}

			// Following predecessors from the goal stops at the start's -1, adding positions
			// goal-first.
			if(find)
			{
				int next = goalIndex;
				while(next != -1)
				{
					resultPath.Add(rpList[ next ].position);
					next = reverseArray[ next ];
				}
			}
	
			return find;
		}
	}
}
