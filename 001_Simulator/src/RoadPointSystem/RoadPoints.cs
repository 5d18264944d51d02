/*
 * Stores and edits the road point graph. Each point keeps its links in two forms: object
 * references in linkNode for searching and drawing, and list positions in linkIndex for JSON and
 * cloning. linkWeight runs parallel to both and holds each link's Distance2DFromVec3 length.
 * LinkToIndex and IndexToLink convert between the forms and belong around any save or load. Edits
 * that add or remove links do so on both ends, and per-team power scores live in each point's
 * powerScore array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using fastJSON;

namespace RoadPointSystem
{
	[Serializable]
	public class RoadPoints
	{
		[NonSerialized]
		[JsonIgnore]
		const float GET_RP_MAX_DIST = 30;
		[SerializeField]
		public List<RoadPoint>	points = new List<RoadPoint>();
		[NonSerialized]
		[JsonIgnore]
		public int powerScoreTeamCnt = -1;

		public List<RoadPoint> GetPoints()
		{
			return this.points;
		}

		/// <summary>
		/// Copies flags, positions, indices and weights into new points but leaves linkNode for
		/// IndexToLink to rebuild; power scores are not copied.
		/// </summary>
		public void Clone(RoadPoints _rpCpy)
		{
			this.points.Clear();

			for(int i = 0; i < _rpCpy.points.Count; ++i)
			{
				RoadPoint rp = _rpCpy.points[ i ];
				RoadPoint newRp = new RoadPoint(rp.bitFlag, rp.position);
				newRp.nodeIndex = rp.nodeIndex;

				for(int iLink = 0; iLink < rp.linkIndex.Count; ++iLink)
				{
					newRp.linkIndex.Add(rp.linkIndex[ iLink ]);
				}
				for(int iWeight = 0; iWeight < rp.linkWeight.Count; ++iWeight)
				{
					newRp.linkWeight.Add(rp.linkWeight[ iWeight ]);
				}

				this.points.Add(newRp);
			}
		}

		/// <summary>
		/// The distance must be strictly below maxDist; ties keep the earlier point, and null means
		/// no point qualified.
		/// </summary>
		public RoadPoint GetNearRP(Vector3d pos, double maxDist)
		{
			double dist = maxDist;
			RoadPoint p = null;
			for(int i = 0; i < this.points.Count; ++i)
			{
				double temp = NkArithmeticD.Distance2DFromVec3(pos, this.points[ i ].position);
				if(temp < dist)
				{
					p = this.points[ i ];
					dist = temp;
				}
			}

			return p;																		
		}

		/// <summary>
		/// Scores each point as its distance to pos1 plus half its distance to pos2, so pos1 weighs
		/// twice as much in the choice.
		/// </summary>
		public RoadPoint GetNearRP(Vector3d pos1, Vector3d pos2, double maxDist)
		{
			double dist = maxDist;
			RoadPoint p = null;
			for(int i = 0; i < this.points.Count; ++i)
			{
				double temp1 = NkArithmeticD.Distance2DFromVec3(pos1, this.points[ i ].position);
				double temp2 = NkArithmeticD.Distance2DFromVec3(pos2, this.points[ i ].position);
				double temp = temp1 + temp2 * 0.5;
				if(temp < dist)
				{
					p = this.points[ i ];
					dist = temp;
				}
			}

			return p;
		}

		public void MakeRP(Vector3d _position, int _bitFlag)
		{
			RoadPoint rp = new RoadPoint(_bitFlag, _position);

			this.points.Add(rp);
		}

		public void MakeRP(Vector3d _position, int _bitFlag, double linkDistance)
		{
			RoadPoint rp = new RoadPoint(_bitFlag, _position);

			for(int i = 0; i < this.points.Count; ++i)
			{
				RoadPoint target = this.points[ i ];
				if((target.bitFlag & rp.bitFlag) == 0)
				{
					continue;
				}

				double dist = NkArithmeticD.Distance2DFromVec3(target.position, rp.position);

				if(dist <= linkDistance)
				{
					rp.linkNode.Add(target);
					rp.linkWeight.Add((float)dist);

					target.linkNode.Add(rp);
					target.linkWeight.Add((float)dist);
				}
			}

			this.points.Add(rp);
		}

		/// <summary>
		/// Only the first back-reference in each neighbour is removed; the deleted point's own
		/// lists are left as they are.
		/// </summary>
		public void DeleteRP(RoadPoint point)
		{
			for(int i = 0; i < point.linkNode.Count; ++i)
			{
				RoadPoint linkPoint = point.linkNode[ i ];

				int j = 0;
				for(j = 0; j < linkPoint.linkNode.Count; ++j)
				{
					if(linkPoint.linkNode[ j ] == point)
						break;
				}
				if(j < linkPoint.linkNode.Count)
				{
					linkPoint.linkNode.RemoveAt(j);
					linkPoint.linkWeight.RemoveAt(j);
				}
			}

			this.points.Remove(point);
		}

		/// <summary>
		/// Only points strictly inside the XZ rectangle are removed; i-- revisits the slot a
		/// removal has just refilled.
		/// </summary>
		public void DeleteRP(Vector3d startPos, Vector3d endPos)
		{
			double minX = startPos.x < endPos.x ? startPos.x : endPos.x;
			double maxX = startPos.x > endPos.x ? startPos.x : endPos.x;

			double minZ = startPos.z < endPos.z ? startPos.z : endPos.z;
			double maxZ = startPos.z > endPos.z ? startPos.z : endPos.z;

			for(int i = 0; i < this.points.Count; ++i)
			{
				RoadPoint point = this.points[ i ];
				double posX = point.position.x;
				double posZ = point.position.z;

				if(minX < posX && posX < maxX 
					&& minZ < posZ && posZ < maxZ)
				{
					this.DeleteRP(point);

					i--;
				}
			}
		}

		public void MakeEdge(RoadPoint rp1, RoadPoint rp2)
		{
			double dist = NkArithmeticD.Distance2DFromVec3(rp1.position, rp2.position);
			rp1.linkNode.Add(rp2);
			rp1.linkWeight.Add((float)dist);

			rp2.linkNode.Add(rp1);
			rp2.linkWeight.Add((float)dist);
		}

		public void DeleteEdge(Vector3d startPos, Vector3d endPos)
		{
			Vector2d p1 = new Vector2d(startPos.x, startPos.z);
			Vector2d p2 = new Vector2d(endPos.x, endPos.z);

			// Each link whose segment crosses the cut line is removed from both ends, and j--
			// keeps the scan in step after a removal.
			for(int i = 0; i < this.points.Count - 1; ++i)
			{
				RoadPoint point = this.points[ i ];

				for(int j = 0; j < point.linkNode.Count; ++j)
				{					
					RoadPoint linkPoint = point.linkNode[ j ];

					Vector2d p3 = new Vector2d(point.position.x, point.position.z);
					Vector2d p4 = new Vector2d(linkPoint.position.x, linkPoint.position.z);

					if(IsIntersection(p1, p2, p3, p4) == false)
					{
						continue;
					}
					
					int k = 0;
					for(k = 0; k < linkPoint.linkNode.Count; ++k)
					{
						if(linkPoint.linkNode[ k ] == point)
							break;
					}

					if(k < linkPoint.linkNode.Count)
					{
						linkPoint.linkNode.RemoveAt(k);
						linkPoint.linkWeight.RemoveAt(k);
					}

					point.linkNode.RemoveAt(j);
					point.linkWeight.RemoveAt(j);

					j--; 
				}
			}
		}

		/// <summary>
		/// ua and ub are the fractions along segments A and B where their lines meet: A (0,0)-(2,0)
		/// and B (1,-1)-(1,1) give a denominator of 4 and ua = ub = 0.5, the two midpoints.
		/// </summary>
		private bool IsIntersection(Vector2d AP1, Vector2d AP2, Vector2d BP1, Vector2d BP2)
		{
			double denominator = (BP2.y - BP1.y) * (AP2.x - AP1.x) - (BP2.x - BP1.x) * (AP2.y - AP1.y);

			// 두 선이 평행한 경우 연산을 수행하지 않는다.
			if (denominator == 0)
				return false;

			double ua = ((BP2.x - BP1.x) * (AP1.y - BP1.y) - (BP2.y - BP1.y) * (AP1.x - BP1.x)) / denominator;
			double ub = ((AP2.x - AP1.x) * (AP1.y - BP1.y) - (AP2.y - AP1.y) * (AP1.x - BP1.x)) / denominator;

			// ua, ub 중에 하나라도 0보다 작거나, 1보다 클 경우, 두 선이 교차하지 않음을 의미한다.
			if (ua < 0 || ua > 1 || ub < 0 || ub > 1)
				return false;

			// 두 선이 일직선 상에 겹쳐있는 경우 연산을 수행하지 않는다.
			if (ua == 0 && ub == 0)
				return false;

			return true;
		}

		/// <summary>
		/// Finds a point by reference, or returns -1 if it is absent.
		/// </summary>
		private int GetNodeIndex(RoadPoint _point)
		{
			int i = 0;
			for(i = 0; i < this.points.Count; ++i)
			{
				if(this.points[ i ] == _point)
					break;
			}

			if(i < this.points.Count)
				return i;
			else
				return -1;
		}

		/// <summary>
		/// Renumbers nodeIndex from list order first, so the written indices match the list after
		/// deletions; weights are recomputed from positions.
		/// </summary>
		public void LinkToIndex()
		{
			for(int i = 0; i < this.points.Count; ++i)
			{
				points[ i ].nodeIndex = i;
			}

			for(int i = 0; i < this.points.Count; ++i)
			{
				RoadPoint point = this.points[ i ];
				point.linkIndex.Clear();
				point.linkWeight.Clear();

				for(int j = 0; j < point.linkNode.Count; ++j)
				{
					point.linkIndex.Add(point.linkNode[ j ].nodeIndex);
					double dist = NkArithmeticD.Distance2DFromVec3(point.position, point.linkNode[ j ].position);
					point.linkWeight.Add((float)dist);
				}
			}
		}

		/// <summary>
		/// Every linkIndex entry must be a valid position in points; weights are recomputed from
		/// positions rather than read from the data.
		/// </summary>
		public void IndexToLink()
		{
			for(int i = 0; i < this.points.Count; ++i)
			{
				RoadPoint point = this.points[ i ];

				if(point.linkNode == null)
				{
					point.linkNode = new List<RoadPoint>();
				}
				else
				{
					point.linkNode.Clear();
				}
				point.linkWeight.Clear();

				for(int j = 0; j < point.linkIndex.Count; ++j)
				{
					point.linkNode.Add(this.points[ point.linkIndex[ j ] ]);
					double dist = NkArithmeticD.Distance2DFromVec3(point.position, this.points[ point.linkIndex[ j ] ].position);
					point.linkWeight.Add((float)dist);
				}
			}
		}

		/// <summary>
		/// Replaces every point's array with a new zeroed one, discarding earlier scores.
		/// </summary>
		public void SetPowerScoreTeamCnt(int teamCnt)
		{
			for(int i = 0; i < this.points.Count; ++i)
			{
				points[ i ].powerScore = new int[teamCnt];
			}

			powerScoreTeamCnt = teamCnt;
		}

		public int GetPowerScore(Vector3d _pos, int teamNum)
		{
			// maxDist은 어느 길드 사무실, 유물 점령지역 반경(coconut\guild_tool\guild_building_table.csv)보다 큽니다.
			// 해당 반경보다 큰 이유는 해당 지역의 가장 바깥 Point가 점수를 가지게 하기 위함.
			RoadPoint rp = GetNearRP(_pos, GET_RP_MAX_DIST);
			if(rp == null || teamNum < 0 || teamNum >= rp.powerScore.Length)
				return -1;
			
			return rp.powerScore[ teamNum ];
		}

		/// <summary>
		/// Every point under 30 away, measured after Round3, gains score times distance/30,
		/// truncated; with score 100 a point 15 away gains 50 and one on the spot gains 0. Returns
		/// the highest resulting score, or -1 if no point was in range.
		/// </summary>
		public int	AddPowerScore(Vector3d _pos, int teamNum, int score)
		{
			if(teamNum < 0 || teamNum >= powerScoreTeamCnt)
				return -1;

			int topScore = -1;
			for(int i = 0; i < this.points.Count; ++i)
			{
				double distance = NkArithmeticD.Distance2DFromVec3( _pos, this.points[ i ].position );
				distance = Simulator.SyncData.Round3( distance );
				if( distance < GET_RP_MAX_DIST )
				{
					this.points[ i ].powerScore[teamNum] += (int)( score * ( distance / GET_RP_MAX_DIST ));

					if(topScore < this.points[ i ].powerScore[teamNum])
					{
						topScore = this.points[ i ].powerScore[teamNum];
					}
				}

			}

			return topScore;
		}

		/// <summary>
		/// Same reach and scaling as AddPowerScore, but the scaled score replaces the old value
		/// instead of adding to it.
		/// </summary>
		public int SetPowerScore(Vector3d _pos, int teamNum, int score)
		{
			if(teamNum < 0 || teamNum >= powerScoreTeamCnt)
				return -1;

			int topScore = -1;
			for(int i = 0; i < this.points.Count; ++i)
			{
				double distance = NkArithmeticD.Distance2DFromVec3( _pos, this.points[ i ].position );
				distance = Simulator.SyncData.Round3( distance );
				if( distance < GET_RP_MAX_DIST )
				{
					this.points[ i ].powerScore[teamNum] = (int)( score * ( distance / GET_RP_MAX_DIST ));

					if(topScore < this.points[ i ].powerScore[teamNum])
					{
						topScore = this.points[ i ].powerScore[teamNum];
					}
				}
			}

			return topScore;
		}
	}
}
