using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 패킷 데이터를 담을 class
/// 거의 잘 섞어 쓰는 데이터 포인트 게임서버 서버단과 동일 함수임.
/// </summary>
public class IPacketStream
{	
	public byte []	mBaBuf;			//직접 가리키는 수치 데이터 포인터
	public int		miPointer;

	//생성자
	public IPacketStream( int buffer_count = 4096 )
	{
		mBaBuf = new byte[ buffer_count ];
    }
	public IPacketStream( byte[] buffer )
    {
        mBaBuf = buffer;
    }

	/// <summary>
	/// 스트림 Read
	/// </summary>
	public void StartReadStream()
	{
		miPointer = 0;
	}

	/// <summary>
	/// tcp 스트림 시작
	/// </summary>
	public void TCPStartWriteStream()
	{
        miPointer = 0;
        Array.Clear(mBaBuf, 0, mBaBuf.Length);
	}

	/// <summary>
	/// tcp 스트림 종료
	/// </summary>
	public void TCPEndWriteStream()
	{
		WriteByte( 0x45 );
	}

	/// <summary>
	/// URC 인코딩 스트링
	/// </summary>
	public void WriteUniString( string str )
	{
		byte len = (byte)( ( str.Length + 1 ) * 2 );

		BitConverter.GetBytes( (short)len ).CopyTo( mBaBuf , miPointer );
		miPointer += 1;

		Encoding.Unicode.GetBytes( str ).CopyTo( mBaBuf , miPointer );
	 	miPointer += len;

		mBaBuf[ miPointer - 2 ] = 0;
		mBaBuf[ miPointer - 1 ] = 0;
	}

	/// <summary>
	/// URC 인코딩 긴 스트링
	/// </summary>
	public void WriteUniLongString( string str )
	{
		short len = (short)( ( str.Length + 1 ) * 2 );

		BitConverter.GetBytes( len ).CopyTo( mBaBuf , miPointer );
		miPointer += 2;

		Encoding.Unicode.GetBytes( str ).CopyTo( mBaBuf , miPointer );
	 	miPointer += len;

		mBaBuf[ miPointer - 2 ] = 0;
		mBaBuf[ miPointer - 1 ] = 0;
	}

	/// <summary>
	/// Byte 데이터
	/// </summary>
	public void WriteByte( byte BValue )
	{
		mBaBuf[miPointer] = BValue;
		miPointer += 1;
	}
	
	/// <summary>
	/// 2byte 데이터
	/// </summary>
	public void WriteInt16( short sValue )
	{
		BitConverter.GetBytes( sValue ).CopyTo( mBaBuf, miPointer );
        miPointer += 2;
	}

	/// <summary>
	/// 4byte 데이터
	/// </summary>
	public void WriteInt32( int iValue )
	{
		BitConverter.GetBytes( iValue ).CopyTo( mBaBuf, miPointer );
        miPointer += 4;
	}

	public void WriteFloat( float fValue )
	{
		BitConverter.GetBytes( fValue ).CopyTo( mBaBuf, miPointer );
        miPointer += 4;
	}

	/// <summary>
	/// URC 인코딩 스트링
	/// </summary>
	public string ReadUniString()
	{
		byte len = mBaBuf[ miPointer ];
        miPointer += 1;

		string str = Encoding.Unicode.GetString( mBaBuf , miPointer  , len-2);
		miPointer += len;

		return str;
	}

	/// <summary>
	/// URC 인코딩 스트링
	/// </summary>
	public string ReadUniLongString()
	{
        short len = BitConverter.ToInt16(mBaBuf, miPointer);
		miPointer += 2;

		string str = Encoding.Unicode.GetString( mBaBuf , miPointer , len-2 );
		miPointer += len;

		return str;
	}

	/// <summary>
	/// characters
	/// </summary>
	public char ReadChar()
	{
		Char cValue = BitConverter.ToChar( mBaBuf, miPointer );
		miPointer += 2;
		return cValue;
	}

	/// <summary>
	/// Byte 데이터
	/// </summary>
	public byte ReadByte()
	{
		byte Value = mBaBuf[ miPointer ];
		miPointer += 1;
		return Value;
	}
	
	/// <summary>
	/// SInt16 데이터
	/// </summary>
	public short ReadInt16()
	{
		short Value = BitConverter.ToInt16( mBaBuf, miPointer );
		miPointer += 2;
		return Value;
	}

	/// <summary>
	/// 4byte 데이터
	/// </summary>
	public int ReadInt32()
	{
		int Value = BitConverter.ToInt32( mBaBuf, miPointer );
		miPointer += 4;
		return Value;
	}

	public float ReadFloat()
	{
		float Value = BitConverter.ToSingle( mBaBuf, miPointer );
		miPointer += 4;
		return Value;
	}
	
	/// <summary>
	/// 2byte 데이터
	/// </summary>
	public ushort ReadUInt16()
	{
		ushort Value = BitConverter.ToUInt16( mBaBuf, miPointer );
		miPointer += 2;
		return Value;
	}

	/// <summary>
	/// 4byte 데이터
	/// </summary>
	public uint ReadUInt32()
	{
		uint Value = BitConverter.ToUInt32( mBaBuf, miPointer );
		miPointer += 4;
		return Value;
	}
}

/// 소켓에서 받은 패킷정보를 RC4 Decode를 하지 않은 값으로 바로 넣어주는 구조체
public class ReceivePacket
{
	public byte[]	packet_data;
	public ulong	packet_number;

	public ReceivePacket()
	{
	}
}

/// 소캣으로 보낼 패킷정보를 갖는 구조체 본래 넘어올때는 ClientPacket이지만 보낼때는 SocketPacket으로 보낸다.
public class SendPacket
{
	public byte[]	packet_data;
	public ulong	packet_number;

	public SendPacket()
	{
	}
}
