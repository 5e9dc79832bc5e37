/*
 * Forwards share-sheet and save-to-photos requests to a platform-specific implementation, found by
 * reflection among loaded assemblies on macOS, iOS and tvOS and cached in a static field;
 * elsewhere, or when none is loaded, both calls do nothing.
 */
using System;
using System.Reflection;

namespace renrilix
{

	public class NextGenRecorderSharing
	{
		private static INextGenRecorderSharingNativeBridge s_NativeBridge = null;

		static INextGenRecorderSharingNativeBridge NativeBridge
		{
			get
			{
				// A failed lookup leaves the field null, so the search repeats on every access
				// until it succeeds.
				if (s_NativeBridge == null)
				{
					Assembly a = null;
					if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor)
						a = FindAssembly("NextGenRecorder.Sharing.NativeBridge.macOS");
					else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.tvOS || UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
						a = FindAssembly("NextGenRecorder.Sharing.NativeBridge.iOS");
					if (a != null)
					{
						Type type = a.GetType("renrilix.NextGenRecorderSharingNativeBridge");
						s_NativeBridge = Activator.CreateInstance(type) as INextGenRecorderSharingNativeBridge;
						UnityEngine.Debug.Log(type.Name+", success: "+  (s_NativeBridge!=null));
					}
				}
				return s_NativeBridge;
			}		
		}

		static Assembly FindAssembly(string name)
		{
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			// Matches by substring of the full name, so the first loaded assembly containing the
			// text wins.
			foreach (var a in all)
				if (a.FullName.Contains(name))
					return a;
			return null;
		}
		
		public static void ShowShareSheet(string path)
		{
			// Reading NativeBridge runs the lazy lookup, after which the cached field is used
			// directly.
			if (NativeBridge != null)
				s_NativeBridge.ShowShareSheet(path);
		}

		public static void SaveToPhotos(string path)
		{
			if (NativeBridge != null)
				s_NativeBridge.SaveToPhotos(path);	
		}	
	}

	interface INextGenRecorderSharingNativeBridge
	{
		void SaveToPhotos(string path);
		void ShowShareSheet(string path);
	}

}
