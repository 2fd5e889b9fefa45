// Stand-in for the Flash UI library: display objects, containers and the stage.
using System;
using System.Collections.Generic;
using pumpkin.events;

namespace pumpkin.display
{
	// Position, size and the rest are plain values: nothing is drawn.
	public class DisplayObject : EventDispatcher
	{
		public string name { get; set; } = "";
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public float scaleX { get; set; } = 1f;
		public float scaleY { get; set; } = 1f;
		public float rotation { get; set; }
		public bool visible { get; set; } = true;
		public DisplayObjectContainer parent { get; internal set; }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		internal readonly List<DisplayObject> children = new List<DisplayObject>();

		// Set on clips whose SWF art is missing: a child they are asked for is made blank.
		internal bool blank;

		public bool mouseChildrenEnabled { get; set; } = true;
		public int numChildren { get { return children.Count; } }

		public DisplayObject addChild(DisplayObject child)
		{
			return addChildAt(child, children.Count);
		}

		// A child that has a parent leaves it first; the index is kept within the list.
		public DisplayObject addChildAt(DisplayObject child, int index)
		{
			if (child.parent != null)
			{
				child.parent.removeChild(child);
			}
			children.Insert(Math.Clamp(index, 0, children.Count), child);
			child.parent = this;
			return child;
		}

		// Removing something that is not a child (or null) does nothing.
		public DisplayObject removeChild(DisplayObject child)
		{
			if (child != null && child.parent == this)
			{
				children.Remove(child);
				child.parent = null;
			}
			return child;
		}

		public void setChildIndex(DisplayObject child, int index)
		{
			if (child == null || child.parent != this)
			{
				return;
			}
			children.Remove(child);
			children.Insert(Math.Clamp(index, 0, children.Count), child);
		}

		public T getChildByName<T>(string name) where T : DisplayObject, new()
		{
			foreach (DisplayObject child in children)
			{
				if (child.name == name)
				{
					return child as T;
				}
			}
			return blank ? MakeBlank<T>(name) : null;
		}

		public T getChildAt<T>(int index) where T : DisplayObject, new()
		{
			if (index >= 0 && index < children.Count)
			{
				return children[index] as T;
			}
			return (blank && index == 0) ? MakeBlank<T>("") : null;
		}

		// Stands in for a child the missing art would hold; a clip made so is blank too.
		private T MakeBlank<T>(string name) where T : DisplayObject, new()
		{
			T child = new T();
			child.name = name;
			DisplayObjectContainer container = child as DisplayObjectContainer;
			if (container != null)
			{
				container.blank = true;
			}
			addChild(child);
			return child;
		}
	}

	public class Stage : DisplayObjectContainer
	{
	}
}
