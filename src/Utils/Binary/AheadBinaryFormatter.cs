/*
 * Reads the save file (GameManager.LoadGame). It is a BinaryFormatter whose binder finds the saved
 * types by name wherever they live now: a save names each type with the assembly of the build that
 * wrote it (Unity's "Assembly-CSharp", or another version of the game's assembly), and a type of
 * the game is looked up in the game's own assembly when that assembly is not loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Utils.Binary
{
	public class AheadBinaryFormatter
	{
		private readonly BinaryFormatter _formatter;

		public AheadBinaryFormatter()
		{
			_formatter = new BinaryFormatter();
			_formatter.Binder = new SavedTypeBinder();
		}

		public object Deserialize(Stream stream)
		{
			return _formatter.Deserialize(stream);
		}

		private sealed class SavedTypeBinder : SerializationBinder
		{
			private static readonly Assembly GameAssembly = typeof(AheadBinaryFormatter).Assembly;

			public override Type BindToType(string assemblyName, string typeName)
			{
				string qualifiedName = string.IsNullOrEmpty(assemblyName) ? typeName : typeName + ", " + assemblyName;
				Type type = Type.GetType(qualifiedName, ResolveAssembly, ResolveType, false);
				if (type == null)
				{
					throw new SerializationException("The save names a type that does not exist: " + qualifiedName);
				}
				return type;
			}

			/// <summary>
			/// A loaded assembly of the same simple name, else that assembly loaded by name, else
			/// the game's own assembly.
			/// </summary>
			private static Assembly ResolveAssembly(AssemblyName name)
			{
				Assembly loaded = AppDomain.CurrentDomain.GetAssemblies()
					.FirstOrDefault(a => string.Equals(a.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase));
				if (loaded != null)
				{
					return loaded;
				}
				try
				{
					return Assembly.Load(new AssemblyName(name.Name));
				}
				catch (Exception)
				{
					return GameAssembly;
				}
			}

			private static Type ResolveType(Assembly assembly, string name, bool ignoreCase)
			{
				Type type = null;
				if (assembly != null)
				{
					type = assembly.GetType(name, false, ignoreCase);
				}
				if (type == null)
				{
					type = Type.GetType(name, false, ignoreCase);
				}
				if (type == null)
				{
					type = GameAssembly.GetType(name, false, ignoreCase);
				}
				return type;
			}
		}
	}
}
