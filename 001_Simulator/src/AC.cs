/*
 * Keeps numbers in memory XOR-masked with random keys, re-keys registered objects a slice at a
 * time, and sends a server notification once when a checked object reports itself invalid. The
 * value structs take their keys from the lazily created singleton. Objects are registered with
 * AddACO, re-keyed by repeated UpdateInvoke calls and tested with Check.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class AC
{
	public enum ACTYPE
	{
		NONE,	
		MEM,
		MAP,
		MAX,
	}
	private static AC _instance = null;
	public static AC Instance {
		get {
			if(_instance == null)
				_instance = new AC();
			return _instance;
		}
	}
	public bool ischecked { get;private set;}
	public int CntMH { get; set;  }
	/// <summary>
	/// At most this many registered objects are re-keyed per UpdateInvoke call.
	/// </summary>
	private int UPDATELIMIT = 57;
	public int Count{get{return aclist.Count;}}
	/// <summary>
	/// f and i share the same four bytes, so XOR on i flips the float's bit pattern directly; the
	/// key sits after them at offset 4.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	public struct ACFloat
	{
		[FieldOffset(0)]
		public float f;
		[FieldOffset(0)]
		public int i;
		[FieldOffset(4)]
		public int ack;
		public ACFloat(float v, int k = 0)
		{
			i = 0;
			f = v;
			ack = k;
			i ^= ack;
		}
		public float value
		{
			set{
				f = value;
				ack = AC.Instance.NewKey;
				i ^= ack;
			}
			get{
				// Unmasks the shared bits, copies the float, then masks again, so a read leaves
				// the stored state unchanged.
				i ^= ack;
				var ir = f;
				i ^= ack;
				return ir;
			}
		}
	}
	[StructLayout(LayoutKind.Explicit)]
	public struct ACDouble
	{
		[FieldOffset(0)]
		public double f;
		[FieldOffset(0)]
		public long i;
		[FieldOffset(8)]
		public long ack;
		public ACDouble(double v, int k = 0)
		{
			i = 0;
			f = v;
			ack = k;
			i ^= ack;
		}
		public double value
		{
			set{
				f = value;
				ack = AC.Instance.NewKey;
				i ^= ack;
			}
			get{
				i ^= ack;
				var ir = f;
				i ^= ack;
				return ir;
			}
		}
	}
	/// <summary>
	/// Holds the value XORed with its key; every write draws a fresh key.
	/// </summary>
	public struct ACInt32
	{
		public int i;
		public int ack;
		public ACInt32(int v)
		{
			i = v;
			ack = AC.Instance.NewKey;
			i ^= ack;
		}
		public int value
		{
			set{
				ack = AC.Instance.NewKey;
				i = value ^ ack;
			}
			get{
				return i ^ ack;
			}
		}
		public void Add(int cnt){value += cnt;}
	}
	public struct ACInt64
	{
		public long i;
		public int ack;
		public ACInt64(int v)
		{
			i = v;
			ack = AC.Instance.NewKey;
			i ^= ack;
		}
		public long value
		{
			set{
				ack = AC.Instance.NewKey;
				i = value ^ ack;
			}
			get{
				return i ^ ack;
			}
		}
		public void Add(int cnt){value += cnt;}
	}
	public int NewKey
	{
		// Unity's integer Random.Range excludes the maximum, so keys fall between 1024 and
		// 2147483645 and are never zero.
		get { return Random.Range(1024, 2147483646); }
	}
	List<AC.IAC> aclist = new List<AC.IAC>();
	int cntUpdate = 0;
	public void ClearAll()
	{
		CntMH = 0;
		aclist.Clear();
	}
	public void UpdateInvoke()
	{
		// With 130 objects, successive calls cover indices 0–56, 57–113 and 114–129, and the last
		// of these resets the cursor to 0.
		int cnt = cntUpdate;
		cntUpdate += UPDATELIMIT;
		if(cntUpdate >= aclist.Count)
			cntUpdate = aclist.Count;
		for(; cnt < cntUpdate; cnt++)
		{
			aclist[cnt].UpdateACK(NewKey);
			aclist[cnt].UpdateCACK(NewKey);
		}
		if(cntUpdate >= aclist.Count)
			cntUpdate = 0;
	}

	public void Check(AC.IAC o)
	{
		// ReportAC sets ischecked, so only the first invalid object found is reported.
		if(!ischecked && o.Invalid())
			Instance.ReportAC(AC.ACTYPE.MEM);
	}

    public void AddACO(AC.IAC o)
    {
		o.InitCloneCAC(NewKey);
		aclist.Add(o);
    }
    public void DelACO(AC.IAC o)
    {
		if((cntUpdate -= 1) < 0)
			cntUpdate = 0;
   		aclist.Remove(o);
    }
	
    public interface IAC
    {
		int ack{get;}
		void InitCloneCAC(int nk);
		void UpdateACK(int nk);
		void UpdateCACK(int nk);
		bool Invalid();
    }
    
    public void ReportAC(AC.ACTYPE t)
	{
		PROTOCOL.GAME.GS_AC_CONTROL_INFO_NFY ntf = new PROTOCOL.GAME.GS_AC_CONTROL_INFO_NFY(); 
		ntf.Type = (byte)t;
		PROTOCOL.SendPacket.GetInstance().SendObject(
			PROTOCOL.GAME.ID.ePACKET_ID.GS_AC_CONTROL_INFO_NFY, ntf);
		ischecked = true;

	}    
}
