/*
 * Two containers for IActiveState objects. ActiveStateQueue runs every queued state once per
 * Update and keeps, in their original order, those whose Execute returns true. ActiveStateSingle
 * runs only the head of its list and removes it once Execute returns false, so its states run one
 * after another. Its Update runs at most once per 0.1 seconds of Unity Time.time, while
 * FixedUpdate runs on every call and ignores dt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace InHouse.Framework.ActiveState
{

	public class ActiveStateQueue : IActiveStateContainer
	{
		private Queue<IActiveState> m_asQueue = new Queue<IActiveState>( );

		public ActiveStateQueue( )
		{
		}
		
		public void Update( )
		{
			IActiveState t_ias = null;
						
			// Count is read once, so states enqueued during this pass, including the re-enqueued
			// ones, wait until the next Update.
			for ( int i = Count ; i > 0 ; --i )
			{
				t_ias = Dequeue( );
				
				// A null entry or a false result drops the state for good.
				if ( t_ias != null && t_ias.Execute( this ) )
				{
					Enqueue( t_ias );
				}
			}
		}
		
		public int Count
		{
			get { return m_asQueue.Count; }
		}

		public void Enqueue( IActiveState ias )
		{
			m_asQueue.Enqueue( ias );
		}
		
		public IActiveState Dequeue( )
		{
			if ( Count > 0 )
			{
				return m_asQueue.Dequeue( );
			}
			
			return null;
		}
		
		public void Clear( )
		{
			m_asQueue.Clear( );
		}
	}
		
	public class ActiveStateSingle : IActiveStateContainer
	{
		private LinkedList<IActiveState> m_aActiveState = new LinkedList<IActiveState>( );
		
		public ActiveStateSingle( )
		{
		}
		
		private float nextUpdate = 0f;
		private float updateInterval = 0.1f;
			
		protected float time = 0f;
		
		public void Update( )
		{
			if ( Time.time < nextUpdate )
			{
				return ;
			}
			
			nextUpdate = Time.time + updateInterval;
			
			if ( m_aActiveState.Count > 0 )
			{
				bool retState = m_aActiveState.First.Value.Execute( this );
				if ( !retState )
				{
					m_aActiveState.RemoveFirst( );
				}
			}
		}
		
		public void FixedUpdate( float dt )
		{
			
			if ( m_aActiveState.Count > 0 )
			{
				bool retState = m_aActiveState.First.Value.Execute( this );
				if ( !retState )
				{
					m_aActiveState.RemoveFirst( );
				}
			}
		}
		
		public int Count
		{
			get { return m_aActiveState.Count; }
		}

		public void Enqueue( IActiveState ias )
		{
			m_aActiveState.AddLast( ias );
		}
		
		public IActiveState Dequeue( )
		{
			IActiveState ret = m_aActiveState.First.Value;
			m_aActiveState.RemoveFirst( );
			return ret;
		}
		
		public IActiveState Current
		{
			get 
			{
				if ( m_aActiveState.Count == 0 )
				{
					return null;
				}
				
				return m_aActiveState.First.Value;
			}
		}
	}
}
