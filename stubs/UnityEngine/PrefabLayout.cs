// Stands in for the engine's prefab data: the child names and counts of a prefab whose children the game walks
// until one is missing, read when that prefab loads as a placeholder (Resources, AssetBundle).
//
// File: GameData/Layouts/<prefab name>.txt, one line a node; blank lines and lines starting with '#' are skipped.
//   Path/To/Node                 the node is there (the nodes on its path too), a blank placeholder: a child or
//                                component asked of it is made, as on any placeholder.
//   Path/To/Node/                (ending in '/') the node holds only the children this file lists, and those the
//                                game adds; another child asked for is missing (null), childCount counts the listed.
//                                A node that the file lists children under is only where the file puts it: asking
//                                another node of the prefab for a child of that name gives null (as a search
//                                through the prefab finds it there).
//   /                            the same for the prefab's root.
//   Row{01..30}                  a segment with {first..last} stands for each number, written as wide as first.
//   Path:Type.field = Other/Path the field of the node's Type component is the Other node's component of the
//                                field's type (a reference the prefab wires, e.g. an input's label).
//                                A GameObject field holds the Other node itself ("/" the prefab's root, where its
//                                form's script sits, e.g. the target of a button message the prefab sends its form).
//   Path:Type.field = value      a field of another type (an enum, a number, text, true or false) holds the value.
//   Path:Type[i].field = ...     the same for the node's i-th Type component, counted from 0.
//   Path:Type*N                  the node holds N components of Type (e.g. a label's show and hide tweens).
//   !Path                        the node is there, saved inactive; "!/" the prefab's root (a form that loads hidden).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class PrefabLayout
	{
		static string s_Folder;
		static Dictionary<string, string> s_Files;

		/// <summary>Gives the placeholder prefab root the layout shipped for its name (in any case), when there is one.</summary>
		internal static void Apply(GameObject root)
		{
			string folder = Path.Combine(Application.Root, "Layouts");
			if (s_Folder != folder)
			{
				s_Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (Directory.Exists(folder))
				{
					foreach (string path in Directory.GetFiles(folder, "*.txt")) s_Files[Path.GetFileNameWithoutExtension(path)] = path;
				}
				s_Folder = folder;
			}
			string file;
			if (!s_Files.TryGetValue(root.name, out file)) return;

			List<string> closed = new List<string>();
			List<string> wires = new List<string>();
			HashSet<string> only = new HashSet<string>();
			List<string> hidden = new List<string>();
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				foreach (string entry in Expand(line))
				{
					if (entry.StartsWith("!")) hidden.Add(entry.Substring(1));
					else if (entry.Contains("=")) wires.Add(entry);
					else if (entry.Contains("*")) Components(root.transform, entry);
					else
					{
						Node(root.transform, entry);
						if (entry.EndsWith("/")) closed.Add(entry);
						string[] parts = entry.TrimEnd('/').Split('/');
						for (int i = 0; i < parts.Length - 1; i++)
						{
							if (parts[i].Length > 0) only.Add(parts[i]);
						}
					}
				}
			}
			foreach (string entry in closed) Node(root.transform, entry).gameObject.m_LayoutClosed = true;
			foreach (string entry in wires) Wire(root.transform, entry);
			Share(root.transform, only);
			foreach (string entry in hidden) Node(root.transform, entry).gameObject.m_ActiveSelf = false;
		}

		static void Share(Transform node, HashSet<string> only)
		{
			node.m_GameObject.m_LayoutOnly = only;
			foreach (Transform child in node.m_Children) Share(child, only);
		}

		static IEnumerable<string> Expand(string line)
		{
			int open = line.IndexOf('{');
			if (open < 0)
			{
				yield return line;
				yield break;
			}
			int close = line.IndexOf('}', open);
			string[] bounds = line.Substring(open + 1, close - open - 1).Split(new string[] { ".." }, StringSplitOptions.None);
			int first = int.Parse(bounds[0]);
			int last = int.Parse(bounds[1]);
			for (int n = first; n <= last; n++)
			{
				foreach (string rest in Expand(line.Substring(close + 1)))
					yield return line.Substring(0, open) + n.ToString().PadLeft(bounds[0].Length, '0') + rest;
			}
		}

		// The node at the path, made (open) where it is not there yet.
		static Transform Node(Transform root, string path)
		{
			Transform t = root;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_Children)
				{
					if (c.m_GameObject.m_Name == part) { next = c; break; }
				}
				t = (object)next != null ? next : t.AddPlaceholderChild(part);
			}
			return t;
		}

		static void Components(Transform root, string entry)
		{
			int colon = entry.IndexOf(':');
			int star = entry.IndexOf('*');
			Type type = EngineLoop.FindType(entry.Substring(colon + 1, star - colon - 1).Trim());
			GameObject node = Node(root, entry.Substring(0, colon)).gameObject;
			for (int n = node.GetComponents(type).Length; n < int.Parse(entry.Substring(star + 1)); n++) node.AddComponent(type);
		}

		static void Wire(Transform root, string entry)
		{
			string[] sides = entry.Split('=');
			string owner = sides[0].Trim();
			int colon = owner.IndexOf(':');
			int dot = owner.LastIndexOf('.');
			string[] typeName = owner.Substring(colon + 1, dot - colon - 1).TrimEnd(']').Split('[');
			Type type = EngineLoop.FindType(typeName[0]);
			string member = owner.Substring(dot + 1);
			Component component = Node(root, owner.Substring(0, colon)).gameObject.GetComponents(type)[typeName.Length > 1 ? int.Parse(typeName[1]) : 0];
			string value = sides[1].Trim();
			FieldInfo field = type.GetField(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (typeof(Component).IsAssignableFrom(field.FieldType)) field.SetValue(component, Node(root, value).gameObject.GetComponent(field.FieldType));
			else if (field.FieldType == typeof(GameObject)) field.SetValue(component, Node(root, value).gameObject);
			else if (field.FieldType.IsEnum) field.SetValue(component, Enum.Parse(field.FieldType, value));
			else field.SetValue(component, Convert.ChangeType(value, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
