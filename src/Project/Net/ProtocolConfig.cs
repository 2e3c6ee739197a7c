/*
 * Static two-way registry between numeric protocol ids and message types, filled by Init and read
 * both when framing outgoing messages and when decoding incoming ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Project.Net
{
    public class ProtocolConfig
    {
        static Dictionary<int, Type> _id2TypeDic = new Dictionary<int, Type>();
        static Dictionary<Type, int> _type2IDDic = new Dictionary<Type, int>();

        public static void Init() {
            AddPair((int)pelvavio.game.kAccount.kMessageAccount_UploadScore_C, typeof(pelvavio.game.MessageUploadScoreReq));
            AddPair((int)pelvavio.game.kAccount.kMessageAccount_UploadScoreNoti_S, typeof(pelvavio.game.MessageUploadScoreNoti));
        }
        
        /// <summary>
        /// Keeps both maps in step; re-adding an id or a type overwrites its entry, so calling Init
        /// again changes nothing.
        /// </summary>
        public static void AddPair(int protocolID, Type type) {
            _id2TypeDic[protocolID] = type;
            _type2IDDic[type] = protocolID;
        }

        /// <summary>
        /// Returns null for an unknown id, which makes the receive path drop the frame.
        /// </summary>
        public static Type GetProtocolType(int id) {            
            if (_id2TypeDic.ContainsKey(id)) {
                return _id2TypeDic[id];
            }
            return null;
        }

        /// <summary>
        /// Returns 0 for an unregistered type, and SentProtocol then writes that 0 as the message
        /// type.
        /// </summary>
        public static int GetProtocolID(Type type) {
            if (!_type2IDDic.ContainsKey(type)) {
                return 0;
            }
            return _type2IDDic[type];
        }
    }
}
