/*
 * Message identifiers with fixed numbers, given the same names for XML serialization and
 * protobuf-net serialization.
 */
using System.Xml.Serialization;
using ProtoBuf;

#pragma warning disable 1591


namespace pelvavio
{
	// SS
	[XmlType("SS"), ProtoContract(Name = @"SS")]
	public enum SS
	{
				
		/// <summary>
		/// The attribute's Value and the enum constant must match, because both go on the wire.
		/// </summary>
		[ProtoEnum(Name = @"kMessageSS_GetSSInfo_C", Value = 4353)]
		[XmlEnum("kMessageSS_GetSSInfo_C")]
		kMessageSS_GetSSInfo_C = 4353,
				
		[ProtoEnum(Name = @"kMessageSS_SSNoti_S", Value = 4354)]
		[XmlEnum("kMessageSS_SSNoti_S")]
		kMessageSS_SSNoti_S = 4354,
	}
	
}
