// Stand-in for the Flash UI library: the text field.
using pumpkin.display;

namespace pumpkin.text
{
	public class TextField : DisplayObject
	{
		public string text { get; set; } = "";
		public bool multiline { get; set; }
	}
}
