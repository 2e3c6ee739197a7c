/*
 * Defines four message identifiers, 0x1101 to 0x1104, each marked so that protobuf-net and
 * XmlSerializer write it under its own member name.
 */
using System.Xml.Serialization;
using ProtoBuf;

namespace pelvavio.game
{
		/// <summary>
		/// Both attributes fix the serialized type name to kAccount, separate from the C#
		/// declaration itself.
		/// </summary>
		[ProtoContract(Name = @"kAccount")]
        [System.Xml.Serialization.XmlTypeAttribute(TypeName = "kAccount")]

    public enum kAccount
    {
            
		/// <summary>
		/// ProtoEnum Value 4353 is the decimal form of 0x1101, and every member keeps these two
		/// equal, so the protobuf number matches the C# value.
		/// </summary>
		[ProtoEnum(Name = @"kMessageAccount_GetMacAccountInfo_C", Value = 4353)]
        [System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_GetMacAccountInfo_C")]
		kMessageAccount_GetMacAccountInfo_C = 0x1101,
            
		[ProtoEnum(Name = @"kMessageAccount_MacAccountInfoNoti_S", Value = 4354)]
        [System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_MacAccountInfoNoti_S")]
		kMessageAccount_MacAccountInfoNoti_S = 0x1102,
            
		[ProtoEnum(Name = @"kMessageAccount_UploadScore_C", Value = 4355)]
        [System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_UploadScore_C")]
		kMessageAccount_UploadScore_C = 0x1103,
            
		/// <summary>
		/// A member added after 0x1104 would need its hex constant, ProtoEnum Value and XML name
		/// kept in step like the others.
		/// </summary>
		[ProtoEnum(Name = @"kMessageAccount_UploadScoreNoti_S", Value = 4356)]
        [System.Xml.Serialization.XmlEnumAttribute("kMessageAccount_UploadScoreNoti_S")]
		kMessageAccount_UploadScoreNoti_S = 0x1104
    }

}
