using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// A named rectangle of the custom map, (x, y) its corner on the ground and width by height
	/// its size; center is its middle on the ground (x, z), center2 the same on the plane (x, y).
	/// </summary>
	public class UsemapLocation
	{
		public float x;
		public float y;
		public float width;
		public float height;
		public string name = string.Empty;

		public UsemapLocation()
		{
		}

		public UsemapLocation(float x, float y, float width, float height, string name)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.name = name;
		}

		[fastJSON.JsonIgnore]
		public Vector3d center { get { return new Vector3d(x + width / 2.0, 0, y + height / 2.0); } }

		[fastJSON.JsonIgnore]
		public Vector2d center2 { get { return new Vector2d(x + width / 2.0, y + height / 2.0); } }
	}
}
