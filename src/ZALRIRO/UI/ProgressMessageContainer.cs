/*
 * Carries one progress message: its text, MessageType and UserHelpContext, all set by the
 * constructor and replaceable through the properties.
 */
using System;
using InternalDB.Interfaces;

namespace ZALRIRO.UI
{
    public class ProgressMessageContainer
    {
        MessageType _mt;

        UserHelpContext _uhc;
        string      _msg = "";

        public ProgressMessageContainer(string Message, MessageType Type, UserHelpContext Uhc)
        {
            _msg = Message;
            _mt =  Type;
            _uhc =  Uhc;
        }
        public string Message { get { return _msg; } set { _msg = value; } }
        public MessageType MessageType { get { return _mt; } set { _mt = value; } }
        public UserHelpContext UHC { get { return _uhc; } set { _uhc = value; } }
    }
}
