/*
 * Defines battle-arena packets as request/answer pairs that share ids: match info (3039), battle
 * result (3040), reward (3096) and entry info (3085). The match answer mixes scalars with two
 * player info blobs, read back as fixed 150 and 500 byte blocks. The result request sends the
 * outcome byte, and its answer returns score, ranking, streak and currency totals. Both reward
 * packets and the info request have empty bodies.
 */
using UnityEngine;
using System;


namespace Net
{
    #region 결투장 시작시 기본정보 BIN
    public class PacketBattleGetMatchAns : CProtocol
    {
        public static short getid() { return 3039; }

        /// <summary>
        /// Field layout on the wire: CIDX, CName, AccountLV, ReaderCIDX, RankingPoint, buff,
        /// partnerBuff, BP, BPTime; deserialize reads the same sequence.
        /// </summary>
        public int CIDX;                    //캐릭터 IDX
        public string CName;  //캐릭터 이름
        public short AccountLV;             //계정레벨
        public int ReaderCIDX;              //선도자의 CharacterIDX
        public int RankingPoint;            //유저랭킹점수
        /// <summary>
        /// deserialize replaces this with exactly 150 bytes and partnerBuff with exactly 500. Those
        /// sizes must stay in step with the ReadBytes counts, or BP and BPTime would be read from
        /// the wrong offset.
        /// </summary>
        public byte[] buff = new byte[150];      //플레이어 정보
        public byte[] partnerBuff = new byte[500];       //상대방 정보
        public int BP;							//BP
		public int BPTime;						//BP충전 주기
		public byte RankNo;                     //상대번호


        public PacketBattleGetMatchAns()
            : base()
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            writer.Write(this.CIDX);
            // A string early in the layout means every later field's position depends on how
            // Write(string) encodes it, so Read(out string) must consume exactly that.
            writer.Write(this.CName);
            writer.Write(this.AccountLV);
            writer.Write(this.ReaderCIDX);
            writer.Write(this.RankingPoint);
            writer.Write(this.buff);
            writer.Write(this.partnerBuff);
            writer.Write(this.BP);
            writer.Write(this.BPTime);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out this.CIDX);
            reader.Read(out this.CName);
            reader.Read(out this.AccountLV);
            reader.Read(out this.ReaderCIDX);
            reader.Read(out this.RankingPoint);
            // Blob lengths are fixed here rather than read from the buffer, so the sender must
            // supply exactly 150 then 500 bytes.
            this.buff = reader.ReadBytes(150);
            this.partnerBuff = reader.ReadBytes(500);
            reader.Read(out this.BP);
            reader.Read(out this.BPTime);

        }
    }


    public class PacketBattleGetMatchReq : CProtocol
    {
        public static short getid() { return 3039; }


        /// <summary>
        /// The match request has no body; only the id is sent.
        /// </summary>
        public PacketBattleGetMatchReq()
            : base(PacketBattleGetMatchReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

        }
    }

    #endregion

    #region 배틀 종료시 결과정보
    public class PacketBattleGetResultAns : CProtocol
    {
        public static short getid() { return 3040; }

        public int BattleScore;             //배틀스코어
        public int RankingPoint;            //유저랭킹점수
        /// <summary>
        /// Int16 is the same type as short, so WinStreak uses the short Write and Read overloads
        /// and tops out at 32767.
        /// </summary>
        public Int16 WinStreak;             //연승
		public int StreakBonus;				//연승보상	
		public int GetApoint;				//획득한 아이젬
		public int Apoint;					//총 보유 아이젬


        public PacketBattleGetResultAns()
            : base(PacketBattleGetResultAns.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            // Six fields in fixed order: BattleScore, RankingPoint, WinStreak, StreakBonus,
            // GetApoint, Apoint. deserialize reads them back identically.
            writer.Write(this.BattleScore);
            writer.Write(this.RankingPoint);
            writer.Write(this.WinStreak);
            writer.Write(this.StreakBonus);
            writer.Write(this.GetApoint);
			writer.Write(this.Apoint);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out this.BattleScore);
            reader.Read(out this.RankingPoint);
            reader.Read(out this.WinStreak);
            reader.Read(out this.StreakBonus);
            reader.Read(out this.GetApoint);
            reader.Read(out this.Apoint);
        }
    }


    /// <summary>
    /// The client-to-server half of id 3040, sent after a battle to report its outcome.
    /// </summary>
    public class PacketBattleGetResultReq : CProtocol
    {
        public static short getid() { return 3040; }

        //결과정보
        public byte Result;                 //배틀결과 0:패배,1:승리,2:무승부
        public byte RankNo;                 //상대플레이어 순서

        public PacketBattleGetResultReq()
            : base(PacketBattleGetResultReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            // Result is the only field written, so the body is a single byte.
            writer.Write(this.Result);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out this.Result);

        }
    }
    #endregion

    #region 배틀종료시 보상정보
    /// <summary>
    /// The reward request and answer both carry only the protocol id, so the exchange is signalled
    /// by the id alone.
    /// </summary>
    public class PacketBattleGetRewardAns : CProtocol
    {
        public static short getid() { return 3096; }


        public PacketBattleGetRewardAns()
            : base(PacketBattleGetRewardAns.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
        }
    }


    public class PacketBattleGetRewardReq : CProtocol
    {
        public static short getid() { return 3096; }

        public PacketBattleGetRewardReq()
            : base(PacketBattleGetRewardReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

        }
    }
    #endregion

    #region 배틀입장시 최초 기본정보 & 승리시 승리히스토리 정보
    /// <summary>
    /// The answer to the arena entry request, carrying the availability flag and the win, draw and
    /// loss record.
    /// </summary>
    public class PacketBattleInfoAns : CProtocol
    {
        public static short getid() { return 3085; }

        public byte BattleFlag;				//배틀 실행 Flag 0:가능,1:불가능
        public int Win;						//승리
        public int draw;					//무승부
        public int lose;					//패배
        public Int16 WinStreak;				//연승

        public PacketBattleInfoAns()
            : base(PacketBattleInfoAns.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            // Layout is a flag byte, three int counters and a short streak, read back in this
            // exact order.
            writer.Write(this.BattleFlag);
            writer.Write(this.Win);
            writer.Write(this.draw);
            writer.Write(this.lose);
            writer.Write(this.WinStreak);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            reader.Read(out BattleFlag);
            reader.Read(out Win);
            reader.Read(out draw);
            reader.Read(out lose);
            reader.Read(out WinStreak);
        }
    }


    /// <summary>
    /// The entry info request sends no fields, just id 3085.
    /// </summary>
    public class PacketBattleInfoReq : CProtocol
    {
        public static short getid() { return 3085; }

        public PacketBattleInfoReq()
            : base(PacketBattleInfoReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
        }
    }
    #endregion
}
