/*
 * Defines the protobuf-net contracts for the telephony protocol. A TspPacket is an envelope whose
 * Content field says which of its Command, Response or Notification members carries the message.
 * Commands and notifications carry lists of name/value parameters whose names come from their own
 * enums, and a response repeats the id and name of the command it answers together with a result
 * value. Tags, not member names, fix the wire format, and each contract keeps unrecognised fields
 * through IExtensible so they survive a round trip. The ToString overrides render multi-line text
 * for display.
 */
using System;
using System.Text;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace Melvinor.ComputerTelephonyIntegration
{
    #region enums
    /// <summary>
    /// Number is an alias with the same value as CmdNumber, so both names decode from 2 and
    /// Enum.GetName may print either one.
    /// </summary>
    public enum CommandParamName : int
    {
        CmdDialMethod = 1,

        CmdNumber = 2,
        Number = CmdNumber,
    }

    /// <summary>
    /// The ProtoEnum attributes pin each member's wire value, which here equals its numeric value.
    /// </summary>
    public enum NotifParamName : int
    {

        [ProtoEnum(Name = @"ParamName", Value = 1)]
        ParamName = 1,

        [ProtoEnum(Name = @"ParamNumber", Value = 2)]
        ParamNumber = 2,
    }

    /// <summary>
    /// Dial and HangUp are aliases with the same values as CmdDial and CmdHangUp, so either name
    /// produces the same bytes on the wire.
    /// </summary>
    public enum CommandName : int
    {
        CmdDial = 1,

        CmdHangUp = 2,
        Dial = CmdDial, HangUp = CmdHangUp,
    }

    public enum NotifName : int
    {

        [ProtoEnum(Name = @"NotifLineBusy", Value = 1)]
        NotifLineBusy = 1,

        [ProtoEnum(Name = @"NotifLineIdle", Value = 2)]
        NotifLineIdle = 2,

        [ProtoEnum(Name = @"NotifCallDropped", Value = 3)]
        NotifCallDropped = 3,

        [ProtoEnum(Name = @"NotifCallEstablished", Value = 4)]
        NotifCallEstablished = 4,
    }

    /// <summary>
    /// Result codes carried in TspResponse, sent as 1, 2 and 3.
    /// </summary>
    public enum ResponseValue : int
    {

        [ProtoEnum(Name = @"OK", Value = 1)]
        OK = 1,

        [ProtoEnum(Name = @"Done", Value = 2)]
        Done = 2,

        [ProtoEnum(Name = @"Error", Value = 3)]
        Error = 3,
    }

    /// <summary>
    /// Chooses which optional TspPacket member holds the message; sent as field 4 of the packet.
    /// </summary>
    public enum ContentType : int
    {
        Command = 1,

        Response = 2,

        Notification = 3,
    }
    #endregion

    /// <summary>
    /// One command parameter. IsRequired makes protobuf-net write both fields even when they hold
    /// default values.
    /// </summary>
    [Serializable, ProtoContract(Name=@"CommandParamType")]
    public class CommandParamType : ProtoBuf.IExtensible
    {
        private Melvinor.ComputerTelephonyIntegration.CommandParamName _Name;
        /// <summary>
        /// TwosComplement sends the enum as a plain varint of its numeric value.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.CommandParamName Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _Value;
        [ProtoMember(2, IsRequired = true, Name=@"Value", DataFormat = DataFormat.Default)]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        /// <summary>
        /// Holds fields that were not recognised during deserialization; GetExtensionObject creates
        /// it when first needed.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;

        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Same layout as CommandParamType, but the name comes from NotifParamName.
    /// </summary>
    [Serializable, ProtoContract(Name=@"NotifParamType")]
    public class NotifParamType : ProtoBuf.IExtensible
    {
        private Melvinor.ComputerTelephonyIntegration.NotifParamName _Name;
        [ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.NotifParamName Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private string _Value;
        [ProtoMember(2, IsRequired = true, Name=@"Value", DataFormat = DataFormat.Default)]
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        private ProtoBuf.IExtension extensionObject;

        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The Id lets a response be matched to its command. Parameters are optional, so a command with
    /// no parameters writes no field 3.
    /// </summary>
    [Serializable, ProtoContract(Name=@"TspCommand")]
    public class TspCommand : ProtoBuf.IExtensible
    {
        private uint _Id;

        [ProtoMember(1, IsRequired = true, Name = @"Id", DataFormat = DataFormat.TwosComplement)]
        public uint Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private Melvinor.ComputerTelephonyIntegration.CommandName _Name;

        [ProtoMember(2, IsRequired = true, Name=@"Name", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.CommandName Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Readonly and get-only: protobuf-net adds decoded parameters to this existing list, and
        /// builders fill it with Add.
        /// </summary>
        private readonly List<Melvinor.ComputerTelephonyIntegration.CommandParamType> _Parameters = new List<Melvinor.ComputerTelephonyIntegration.CommandParamType>();

        [ProtoMember(3, Name = @"Parameters", DataFormat = DataFormat.Default)]
        public List<Melvinor.ComputerTelephonyIntegration.CommandParamType> Parameters
        {
            get { return _Parameters; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Labels come from Enum.GetName, so a value outside CommandName prints as empty. Each
        /// parameter goes on its own indented line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("COMMAND");

            sb.AppendFormat("Id: {0}     Name: {1}", Id, Enum.GetName(typeof(CommandName), Name));

            sb.AppendLine();

            sb.AppendLine("Parameters:");

            foreach (CommandParamType param in Parameters)
            {
                sb.AppendFormat("    Name: {0}   Value: {1}", Enum.GetName(typeof(CommandParamName), param.Name), param.Value);
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
    
    /// <summary>
    /// Repeats the Id and Command of the command it answers, with the outcome in Response.
    /// </summary>
    [Serializable, ProtoContract(Name=@"TspResponse")]
    public class TspResponse : ProtoBuf.IExtensible
    {
        private uint _Id;

        [ProtoMember(1, IsRequired = true, Name = @"Id", DataFormat = DataFormat.TwosComplement)]
        public uint Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private Melvinor.ComputerTelephonyIntegration.CommandName _Command;

        [ProtoMember(2, IsRequired = true, Name = @"Command", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.CommandName Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        private Melvinor.ComputerTelephonyIntegration.ResponseValue _Response;

        [ProtoMember(3, IsRequired = true, Name=@"Response", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.ResponseValue Response
        {
            get { return _Response; }
            set { _Response = value; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Returns the header line and one detail line, with no trailing newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("RESPONSE");
            sb.AppendFormat("Id: {0}   CmdId:{1}   Value: {2}", Id, Enum.GetName(typeof(CommandName), Command), Enum.GetName(typeof(ResponseValue), Response));
            
            return sb.ToString();
        }
    }

    /// <summary>
    /// The Id is always written because it is required; notifications built by TspProtocolManager
    /// set it to 0.
    /// </summary>
    [Serializable, ProtoContract(Name=@"TspNotification")]
    public class TspNotification : ProtoBuf.IExtensible
    {
        private uint _Id;

        [ProtoMember(1, IsRequired = true, Name = @"Id", DataFormat = DataFormat.TwosComplement)]
        public uint Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private Melvinor.ComputerTelephonyIntegration.NotifName _Name;

        [ProtoMember(2, IsRequired = true, Name=@"Name", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.NotifName Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// Same get-only list rule as TspCommand.Parameters. The wire uses tag 3, so only C#
        /// callers depend on the property name.
        /// </summary>
        private readonly List<Melvinor.ComputerTelephonyIntegration.NotifParamType> _Parameteres = new List<Melvinor.ComputerTelephonyIntegration.NotifParamType>();

        [ProtoMember(3, Name = @"Parameteres", DataFormat = DataFormat.Default)]
        public List<Melvinor.ComputerTelephonyIntegration.NotifParamType> Parameteres
        {
            get { return _Parameteres; }
        }

        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Omits the Id and prints each parameter with its NotifParamName label.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("NOTIFICATION");
            sb.AppendFormat("Name: {0}", Enum.GetName(typeof(NotifName), Name));

            sb.AppendLine();

            sb.AppendLine("Parameters:");

            foreach (NotifParamType param in Parameteres)
            {
                sb.AppendFormat("    Name: {0}   Value: {1}", Enum.GetName(typeof(NotifParamName), param.Name), param.Value);
                sb.AppendLine();
            }

            return sb.ToString();
        }
    }
    
    /// <summary>
    /// All three message members are optional, and a null member is left off the wire; Content,
    /// field 4, is required and names the member that is set.
    /// </summary>
    [Serializable, ProtoContract(Name=@"TspPacket")]
    public class TspPacket : ProtoBuf.IExtensible
    {
        private Melvinor.ComputerTelephonyIntegration.TspCommand _Command;
        [ProtoMember(1,IsRequired = false, Name=@"Command", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public Melvinor.ComputerTelephonyIntegration.TspCommand Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        private Melvinor.ComputerTelephonyIntegration.TspResponse _Response;
        [DefaultValue(null)]
        [ProtoMember(2, IsRequired = false, Name=@"Response", DataFormat = DataFormat.Default)]
        public Melvinor.ComputerTelephonyIntegration.TspResponse Response
        {
            get { return _Response; }
            set { _Response = value; }
        }
        private Melvinor.ComputerTelephonyIntegration.TspNotification _Notification;
        [DefaultValue(null)]
        [ProtoMember(3, IsRequired = false, Name=@"Notification", DataFormat = DataFormat.Default)]
        public Melvinor.ComputerTelephonyIntegration.TspNotification Notification
        {
            get { return _Notification; }
            set { _Notification = value; }
        }
        private Melvinor.ComputerTelephonyIntegration.ContentType _Content;
        [ProtoMember(4, IsRequired = true, Name=@"Content", DataFormat = DataFormat.TwosComplement)]
        public Melvinor.ComputerTelephonyIntegration.ContentType Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Dereferences the member that Content selects, so a packet whose Content names an unset
        /// member throws NullReferenceException. A Content value outside the enum prints only the
        /// two frame lines.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(" ---  PACKET  ---");

            switch (Content)
            {
                case ContentType.Command:
                    sb.AppendLine(Command.ToString());
                    break;
                case ContentType.Notification:
                    sb.AppendLine(Notification.ToString());
                    break;
                case ContentType.Response:
                    sb.AppendLine(Response.ToString());
                    break;
            }

            sb.AppendLine("-- END OF PACKET --");
            
            return sb.ToString();
        }
    }
}
