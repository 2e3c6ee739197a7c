/*
 * Declares plain value types for a package: a head holding the size, message id and session id, a
 * MessageToServer body, and Mesg, which pairs the two. WorldPackage keeps one string with
 * sequential, 8-byte-packed layout.
 */
using System;
using System.Runtime.InteropServices;

public class JFPackage
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct WorldPackage
	{
		private string h;

		public WorldPackage(string _h)
		{
			this.h = _h;
		}
	}

	public struct Mesg
	{
		public JFPackage.head m_head;

		public JFPackage.MessageToServer m_MessageToServer;
	}

	public struct MessageToServer
	{
		public uint id;

		public string nMessageID;
	}

	public struct head
	{
		public uint nPackageSize;

		public uint nMessageID;

		public int nSessionID;
	}
}
