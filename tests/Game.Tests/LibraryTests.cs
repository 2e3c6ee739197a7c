// The ME.Net library calls: binary writer and reader, the block queue, HttpRequest.
using System;
using System.Linq;
using System.Reflection;
using ME.Net;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	[Fact]
	public void WrittenIsReadBackAndQueuedIsPoppedInOrder()
	{
		Scene.Reset();
		var w = new ME.Net.StreamWriter();
		w.WriteInt32(0x01020304);
		w.WriteString("分数abc");
		w.WriteByte(200); w.WriteSByte(-7); w.WriteBoolean(true);
		w.WriteInt16(-2); w.WriteUInt16(65535); w.WriteUInt32(4000000000);
		w.WriteInt64(0x0102030405060708); w.WriteUInt64(ulong.MaxValue - 1);
		w.WriteSingle(1.5f); w.WriteDouble(-2.25); w.WriteBytes(new byte[] { 9, 8 });
		byte[] data = w.Flush();
		// A second Flush returns null, since the first handed out the buffered bytes.
		Assert.Null(w.Flush());
		// The string's two-byte length prefix reads 0, 9 because 分数abc is 9 bytes in UTF-8: two
		// 3-byte characters and three 1-byte ones.
		Assert.Equal(new byte[] { 1, 2, 3, 4, 0, 9 }, data.Take(6)); // big-endian Int32 and string length

		var r = new ME.Net.StreamReader(data);
		Assert.Equal(0x01020304, r.ReadInt32());
		Assert.Equal("分数abc", r.ReadString());
		Assert.Equal(200, r.ReadByte());
		Assert.Equal(-7, r.ReadSByte());
		Assert.True(r.ReadBoolean());
		Assert.Equal(-2, r.ReadInt16());
		Assert.Equal(65535, r.ReadUInt16());
		Assert.Equal(4000000000, r.ReadUInt32());
		Assert.Equal(0x0102030405060708, r.ReadInt64());
		Assert.Equal(ulong.MaxValue - 1, r.ReadUInt64());
		Assert.Equal(1.5f, r.ReadSingle());
		Assert.Equal(-2.25, r.ReadDouble());
		Assert.Equal(new byte[] { 9, 8 }, r.ReadBytes());
		// remain 0 means every written byte was read back.
		Assert.Equal(0, r.remain);

		var q = new DataBlockQueue();
		byte[] a = { 1 }, b = { 2 }, c = { 3 };
		q.PushBack(new DataBlock(a));
		q.PushBack(new DataBlock(b));
		// PushFront puts c ahead of a and b. Pops give c, a, b, then an empty block.
		q.PushFront(new DataBlock(c));
		Assert.Same(c, q.Pop().data);
		Assert.Same(a, q.Pop().data);
		Assert.Same(b, q.Pop().data);
		Assert.True(q.Pop().IsEmpty());
	}

	[Theory] // rule: a read on short data throws and leaves the cursor where it was
	[InlineData("ReadByte", new byte[0])]
	[InlineData("ReadSByte", new byte[0])]
	[InlineData("ReadBoolean", new byte[0])]
	[InlineData("ReadInt16", new byte[] { 1 })]
	[InlineData("ReadUInt16", new byte[] { 1 })]
	[InlineData("ReadInt32", new byte[] { 1, 2, 3 })]
	[InlineData("ReadUInt32", new byte[] { 1, 2, 3 })]
	[InlineData("ReadInt64", new byte[] { 1, 2, 3, 4, 5, 6, 7 })]
	[InlineData("ReadUInt64", new byte[] { 1, 2, 3, 4, 5, 6, 7 })]
	[InlineData("ReadSingle", new byte[] { 1, 2, 3 })]
	[InlineData("ReadDouble", new byte[] { 1, 2, 3, 4, 5, 6, 7 })]
	[InlineData("ReadString", new byte[] { 0 })]
	[InlineData("ReadString", new byte[] { 0, 5, 97, 98 })]
	public void ReadOnShortDataThrowsWithoutMoving(string read, byte[] rest)
	{
		Scene.Reset();
		// A leading byte 42 is read first, so the cursor sits at 1. Each rest is one byte short of
		// what its read needs, such as 3 bytes for ReadInt32. The second ReadString row declares 5
		// bytes but holds 2.
		var r = new ME.Net.StreamReader(new byte[] { 42 }.Concat(rest).ToArray());
		r.ReadByte();
		// Called through reflection, so the IndexOutOfRangeException arrives wrapped in
		// TargetInvocationException.
		var e = Assert.Throws<TargetInvocationException>(() => typeof(ME.Net.StreamReader).GetMethod(read, Type.EmptyTypes).Invoke(r, null));
		Assert.IsType<IndexOutOfRangeException>(e.InnerException);
		Assert.Equal(1, r.position);
	}

	[Fact] // rule: a fetch gives its text, or isError, or "timeout" once its time is up
	public void FetchGivesTextErrorOrTimeout()
	{
		Scene.Reset();
		int responses = 0;
		// Sends the request, runs one frame, waits until it is done, then handles the response,
		// which raises Responsed.
		HttpRequest Fetch(string path, float timeout = 0)
		{
			var http = new HttpRequest { url = ServerStandIn.Url + path, timeout = timeout };
			http.Responsed += (s, e) => responses++;
			http.OnRequest();
			EngineHost.Frame();
			Assert.True(NetHelp.Wait(() => http.isDone));
			http.OnResponse();
			return http;
		}

		HttpRequest ok = Fetch("/timer");
		Assert.False(ok.isError);
		Assert.True(long.TryParse(ok.text, out _));

		HttpRequest missing = Fetch("/missing");
		Assert.True(missing.isError);
		Assert.Null(missing.text);

		// A 0.01-second limit makes this /timer fetch end as a timeout.
		HttpRequest late = Fetch("/timer", 0.01f);
		Assert.True(late.isError);
		Assert.Equal("timeout", late.text);
		// Responsed fired for each of the three fetches, the error and the timeout included.
		Assert.Equal(3, responses);
	}
}
