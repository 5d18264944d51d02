/*
 * Gives each battle unit a follow relation: the owner follows at most one allied unit and keeps a
 * list of the units following it. Update keeps the current followed unit while it is alive and on
 * the owner's side and, for kind 1006, still has a target. Otherwise it unregisters from that
 * unit, runs the finder for the owner's kind, and registers with the unit found. Each finder
 * filters the owner's allies, scores them by priority and distance, and prefers units whose
 * follower slot for that kind is still free.
 */
using UnityEngine;
using System.Collections.Generic;
using Simulator;

// follow의 단위는 유닛
public class UnitFollow
{
	//---------------------------------------------------------------------------------------------
	// define
	//---------------------------------------------------------------------------------------------
	public class Following
	{
		/// <summary>
		/// Null means the owner currently follows nothing.
		/// </summary>
		public BattleUnit following = null;
	};
	public class Follower
	{
		public Follower(BattleUnit _follower)
		{
			follower = _follower;
		}
		public BattleUnit follower = null;
	};
	/// <summary>
	/// Candidate entry for sorting; curpriority holds the score, priority minus ten times distance.
	/// </summary>
	public class UnitFollowSortInfo
	{
		public UnitFollowSortInfo(BattleUnit _unit, float _curpriority, bool _is_follower_fulled)
		{
			unit = _unit;
			curpriority = _curpriority;
			is_follower_fulled = _is_follower_fulled;
		}
		public BattleUnit unit;
		public float curpriority;
		public bool is_follower_fulled = false;
	};


	//---------------------------------------------------------------------------------------------
	// variable
	//---------------------------------------------------------------------------------------------
	private BattleUnit owner = null;	
	private Following following = new Following();
	/// <summary>
	/// Units registered as followers of the owner, added and removed by other units' Update through
	/// add_follower and remove_follower.
	/// </summary>
	private List<Follower> followers = new List<Follower>();


	//---------------------------------------------------------------------------------------------
	// constructor & destructor
	//---------------------------------------------------------------------------------------------
	public UnitFollow(BattleUnit _owner)
	{
		owner = _owner;
	}


	//---------------------------------------------------------------------------------------------
	// sequence
	//---------------------------------------------------------------------------------------------
	public void Update()
	{
		// A missing, dead or side-switched followed unit forces a new search, and so does a kind
		// 1006 owner whose followed unit has no target.
		bool  bChangeUnit = false;
		if(following.following == null)
		{
			bChangeUnit = true;
		}

		if(following.following != null)
		{
			// Ally is compared on each update, so a followed unit that changes side is dropped.
			if(owner.Ally !=  following.following.Ally)
			{
				bChangeUnit = true;
			}

			if(following.following.Dead == true)
			{
				bChangeUnit = true;
			}

            //6서버 고대(1006)의 경우 공격할 대상이 없다면 팔로우 해제
            if (owner.Kind == 1006 && following.following.Target == null)
            {
                bChangeUnit = true;
            }
		}

		if(bChangeUnit == false)
		{
			// 현재 타겟이 적당하다면 계속..
			return;
		}
		// Unregister from the old unit before searching, so the owner is no longer counted among
		// its followers.
		if(following.following != null)
		{
			// 현재 타겟의 팔로우에서 제거
			UnitFollow follow = following.following.GetUnitFollow();
			follow.remove_follower(owner);
			following.following = null;
		}
		BattleAlly owner_ally = NrTSingleton<BattleRoom>.Instance.GetAlly(owner.Ally);
        BattleUnit find_following = null;
        // Kinds without a case leave find_following null, so such owners never follow anyone.
        switch (owner.Kind)
        {
            case 1006: // 고대
                find_following = find_heavyman_following(owner_ally);
                break;
            case 1007: // 승려.
                find_following = find_monk_following(owner_ally);
                break;
            case 1010: // 깃발잡이.
                find_following = find_flagman_following(owner_ally);
                break;
            case 1016: // 사천왕.
                find_following = find_fourdevas_following(owner_ally);
                break;
        }

		// 새로운 타겟을 찾았다면 팔로우 리스트에 추가
		if(find_following != null)
		{
			// Both sides change together: this side points at the new unit, and that unit's
			// followers list gains the owner.
			following.following = find_following;
			find_following.GetUnitFollow().add_follower(owner);
		}
		else
		{
			following.following = null;
		}
	}
	//---------------------------------------------------------------------------------------------
	// function
	//---------------------------------------------------------------------------------------------
	int _sort_target(UnitFollowSortInfo info1, UnitFollowSortInfo info2)
	{
		// Comparator for List.Sort: units with a free follower slot come first, then higher
		// curpriority; the order is ascending, so index 0 is the best pick.
		if(info1.is_follower_fulled != info2.is_follower_fulled)
		{
			if(info1.is_follower_fulled == true && info2.is_follower_fulled == false)
			{
				return 1;
			}
			else
			{
				return -1;
			}
		}
		
		// Example: for keys 950 and 880, the 950 entry gets -1 and is placed first.
		if(info1.curpriority > info2.curpriority)
		{
			return -1;
		}
		
		return 1;
	}

	// 우선순위 테이블
	public BaseTable.NrBattlePriorityInfo GetBattlePriorityInfo(int Kind)
	{
		// Looks up the priority row for the owner's kind under the Solo room type; a null result
		// makes callers score every candidate with 1000.
		BaseTable.NrBattlePriorityInfo priority_info = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(owner.Kind, Simulator.SimBattleRoom.eType.Solo);

		return priority_info;
	}
	// 고대.
	public BattleUnit find_heavyman_following(BattleAlly owner_ally)
	{
		// Unlike the other three finders, this one applies no sight limit, so a candidate at any
		// distance qualifies.
		List<UnitFollowSortInfo> sort_info = new List<UnitFollowSortInfo>();
		
		BaseTable.NrBattlePriorityInfo priority_info = GetBattlePriorityInfo(owner.Kind);
		
		List<BattleUnit> list = owner_ally.GetList();
		for(int i=0; i<list.Count; ++i)
		{
			BattleUnit target				= list[i];
			UnitFollow target_follow		= target.GetUnitFollow();
			
			// Units without a UnitFollow cannot take followers, so they are skipped.
			if(target_follow == null)
			{
				continue;
			}
			if(target.Dead == true)
			{
				continue;
			}
			if(owner == target)
			{
				continue;
			}
			if(target.Kind == 1006) // 고대는 고대를 팔로우하지 않는다.
			{
				continue;
			}
            // Only allies currently targeting a unit of another side are candidates.
            if (target.Target == null)
            {
                continue;
            }
            if (target.Target.Ally == target.Ally)
            {
                continue;
            }
			// Default priority when the table has no row; a negative value from the table excludes
			// that kind.
			int priority = 1000;
            if (priority_info != null)
            {
                priority = priority_info.GetPriority(target.Kind);
            }
			if(priority < 0)
			{
				continue;
			}
			
			float distance = (float)Vector3d.Distance(owner.CenterPos, target.CenterPos);
			// Example: priority 1000 at distance 5 scores 950, while priority 900 at distance 2
			// scores 880, so the nearer lower-priority unit loses.
			float sort_key = (float)priority - (distance * 10.0f);
			
			// Full units stay candidates but are sorted behind every unit with a free slot.
			sort_info.Add(new UnitFollowSortInfo(target, sort_key, target_follow.is_follower_fulled(owner.Kind)));
		}
		
		if(sort_info.Count <= 0)
		{
			return null;       
		}
		
		sort_info.Sort(_sort_target);
		
		// Best entry after sorting; it may be full if every candidate is full.
		return sort_info[0].unit;
	}
	// 승려.
	public BattleUnit find_monk_following(BattleAlly owner_ally)
	{
		List<UnitFollowSortInfo> sort_info = new List<UnitFollowSortInfo>();
		
		BaseTable.NrBattlePriorityInfo priority_info = GetBattlePriorityInfo(owner.Kind);
		
		List<BattleUnit> list = owner_ally.GetList();
		for(int i=0; i<list.Count; ++i)
		{
			BattleUnit target				= list[i];
			UnitFollow target_follow		= target.GetUnitFollow();
			
			if(target_follow == null)
			{
				continue;
			}
			if(target.Dead == true)
			{
				continue;
			}
			if(owner == target)
			{
				continue;
			}
            // 승려는 승려를 팔로우하지 않는다.
			if(target.Kind == 1007)
			{
				continue;
			}
            // 타겟 없는 -> 타겟이 이상하다1.
            if (target.Target == null)
            {
                continue;
            }
			if(target.Target.Ally == target.Ally)
			{
				continue;
			}
			int priority = 1000;
            if (priority_info != null)
            {
                priority = priority_info.GetPriority(target.Kind);
            }
			if(priority < 0)
			{
				continue;
			}
			
			float distance = (float)Vector3d.Distance(owner.CenterPos, target.CenterPos);
            // The range limit is the candidate's Sight, not the owner's.
            if (distance > target.Sight)
            {
                continue;
            }

			float sort_key = (float)priority - (distance * 10.0f);
			
			sort_info.Add(new UnitFollowSortInfo(target, sort_key, target_follow.is_follower_fulled(owner.Kind)));
		}
		
		if(sort_info.Count <= 0)
		{
			return null;       
		}
		
		sort_info.Sort(_sort_target);
		
		return sort_info[0].unit;
	}
    // 깃발잡이.
    public BattleUnit find_flagman_following(BattleAlly owner_ally)
    {
        List<UnitFollowSortInfo> sort_info = new List<UnitFollowSortInfo>();

        BaseTable.NrBattlePriorityInfo priority_info = GetBattlePriorityInfo(owner.Kind);

        List<BattleUnit> list = owner_ally.GetList();
        for (int i = 0; i < list.Count; ++i)
        {
            BattleUnit target = list[i];
            UnitFollow target_follow = target.GetUnitFollow();

            if (target_follow == null)
            {
                continue;
            }
            if (target.Dead == true)
            {
                continue;
            }
            if (owner == target)
            {
                continue;
            }
            // 깃발잡이는 깃발잡이를 팔로우하지 않는다.
            if (target.Kind == 1010)
            {
                continue;
            }
            // 타겟 없는 -> 타겟이 이상하다1.
            if (target.Target == null)
            {
                continue;
            }
            if (target.Target.Ally == target.Ally)
            {
                continue;
            }
            int priority = 1000;
            if (priority_info != null)
            {
                priority = priority_info.GetPriority(target.Kind);
            }
            if (priority < 0)
            {
                continue;
            }
            
            float distance = (float)Vector3d.Distance(owner.CenterPos, target.CenterPos);
            // Same sight limit as the monk finder, measured with the candidate's Sight.
            if (distance > target.Sight)
            {
                continue;
            }

            float sort_key = (float)priority - (distance * 10.0f);

            sort_info.Add(new UnitFollowSortInfo(target, sort_key, target_follow.is_follower_fulled(owner.Kind)));
        }

        if (sort_info.Count <= 0)
        {
            return null;
        }

        sort_info.Sort(_sort_target);
        return sort_info[0].unit;
    }
    // 사천왕.
    public BattleUnit find_fourdevas_following(BattleAlly owner_ally)
    {
        // For kind 1016, is_follower_fulled always reports full because max_num stays 0 and any
        // count meets num >= 0, so the ranking here depends only on the score.
        List<UnitFollowSortInfo> sort_info = new List<UnitFollowSortInfo>();

        BaseTable.NrBattlePriorityInfo priority_info = GetBattlePriorityInfo(owner.Kind);

        List<BattleUnit> list = owner_ally.GetList();
        for (int i = 0; i < list.Count; ++i)
        {
            BattleUnit target = list[i];
            UnitFollow target_follow = target.GetUnitFollow();

            if (target_follow == null)
            {
                continue;
            }
            if (target.Dead == true)
            {
                continue;
            }
            if (owner == target)
            {
                continue;
            }
            // 사천왕은 사천왕을 팔로우하지 않는다.
            if (target.Kind == 1016)
            {
                continue;
            }
            // 타겟 없는 -> 타겟이 이상하다1.
            if (target.Target == null)
            {
                continue;
            }
            if (target.Target.Ally == target.Ally)
            {
                continue;
            }
            int priority = 1000;
            if (priority_info != null)
            {
                priority = priority_info.GetPriority(target.Kind);
            }
            if (priority < 0)
            {
                continue;
            }

            float distance = (float)Vector3d.Distance(owner.CenterPos, target.CenterPos);
            if (distance > target.Sight)
            {
                continue;
            }

            float sort_key = (float)priority - (distance * 10.0f);

            sort_info.Add(new UnitFollowSortInfo(target, sort_key, target_follow.is_follower_fulled(owner.Kind)));
        }

        if (sort_info.Count <= 0)
        {
            return null;
        }

        sort_info.Sort(_sort_target);
        return sort_info[0].unit;
    }

	public bool add_follower(BattleUnit follower)
	{
		// Appends without checking for duplicates; Update always removes the owner from its
		// previous unit before adding it to a new one.
		followers.Add(new Follower(follower));
		return true;
	}
	/// <summary>
	/// Removes only the first matching entry, and returns false when the unit is not listed.
	/// </summary>
	public bool remove_follower(BattleUnit follower)
	{
		for(int i=0; i<followers.Count; ++i)
		{
			if(followers[i].follower == follower)
			{
				followers.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts followers of the given kind against a cap of 1 for kinds 1007, 1006 and 1010; any
	/// other kind keeps a cap of 0 and is always reported full. Example: with one kind 1007
	/// follower listed, 1 &gt;= 1 returns true.
	/// </summary>
	public bool is_follower_fulled(int kind)
	{
		int	num = 0;
		for(int i=0; i<followers.Count; ++i)
		{
			if(followers[i].follower.Kind != kind)
			{
				continue;
			}

			num++;
		}

		int max_num = 0;

		switch(kind)
		{
            case 1007: // 승려.
                max_num = 1;
                break;
            case 1006: // 고대.
                max_num = 1;
                break;
            case 1010: // 깃발잡이.
                max_num = 1;
                break;
		}

		if(num >= max_num)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the unit currently followed, or null when there is none.
	/// </summary>
	public BattleUnit get_following()
	{
		return following.following;
	}
};
