// Stand-in for the Flash UI library: the linkage that names a symbol in a SWF file.
namespace pumpkin.swf
{
	// "Flash/jetski.swf:mcOffgameClass" (one caller writes "::"): the SWF file and the symbol class.
	public class SwfLinkage
	{
		public readonly string swf;
		public readonly string symbol;

		public SwfLinkage(string linkage)
		{
			int first = linkage.IndexOf(':');
			swf = first < 0 ? "" : linkage.Substring(0, first);
			symbol = linkage.Substring(linkage.LastIndexOf(':') + 1);
		}
	}
}
