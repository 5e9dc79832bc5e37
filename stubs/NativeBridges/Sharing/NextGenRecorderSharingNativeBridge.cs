// Stand-in for the recorder plug-in's iOS sharing bridge (the device's share sheet and photo library), not the
// real thing: nothing is shown; the files handed to the share sheet and the ones saved to the photos are kept in
// order, for the host to see.
using System.Collections.Generic;

namespace renrilix
{
	public class NextGenRecorderSharingNativeBridge : INextGenRecorderSharingNativeBridge
	{
		public static readonly List<string> SharedFiles = new List<string>();
		public static readonly List<string> SavedToPhotos = new List<string>();

		public void SaveToPhotos(string path) { SavedToPhotos.Add(path); }

		public void ShowShareSheet(string path) { SharedFiles.Add(path); }
	}
}
