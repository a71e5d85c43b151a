// Stands in for Java's UUID (Java.Util.UUID) as Mono.Android binds it: there is no Java VM off the
// phone. Bluetooth services, characteristics, descriptors and RFCOMM sockets are named by it.
using System;

namespace Java.Util
{
	public partial class UUID : Java.Lang.Object
	{
		private readonly Guid Value;

		private UUID(Guid value)
		{
			Value = value;
		}

		public static UUID FromString(string name)
		{
			return new UUID(Guid.Parse(name));
		}

		/// <summary>Lower-case 8-4-4-4-12 form, as Java writes it.</summary>
		public override string ToString()
		{
			return Value.ToString("D");
		}

		public override bool Equals(object obj)
		{
			UUID other = obj as UUID;
			return other != null && other.Value == Value;
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}
}
