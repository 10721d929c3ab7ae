/*
 * Generic handler whose struct constraint admits enums, and also any value type.
 */
#pragma warning disable 1591

namespace Spark.Client.Sdk
{
	public delegate void EnumStatusEventHandler<TEnum>(object sender, EnumStatusEventArgs<TEnum> e) where TEnum : struct;
}
