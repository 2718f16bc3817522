/*
 * Builds protocol packets and parses incoming bytes. The static builders fill a TspCommand,
 * TspNotification or TspResponse, attach only the parameters that were supplied, and wrap the
 * result in a TspPacket whose Content names the member that was set. The public wrappers fix the
 * command, notification or response kind and pass string.Empty for a parameter they leave out,
 * which the private builders treat as absent. ParsePacket is the only instance member and reads
 * bytes through an XmlSerializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Melvinor.Diagnostics;

namespace Melvinor.ComputerTelephonyIntegration
{
    /// <summary>
    /// Takes care of parsing / creating the packets (commands, notifications and responses) that go over the wire.
    /// </summary>
    internal class TspProtocolManager
    {
        /// <summary>
        /// Serializer for the TspPacket type, created with the instance and reused by each
        /// ParsePacket call.
        /// </summary>
        private XmlSerializer _serializer = new XmlSerializer(typeof(TspPacket));

        /// <summary>
        /// Tries to parse an array of UTF8 encoded bytes into a TspPacket
        /// <see cref="TspPacket" />
        /// </summary>
        /// <param name="protoBuf">The array of UTF8 encoded bytes.</param>
        public TspPacket ParsePacket(byte[] protoBuf)
        {
            // The bytes are copied into a stream and rewound so that Deserialize starts at the
            // first byte; a null array throws here.
            MemoryStream stream = new MemoryStream();
            stream.Write(protoBuf, 0, protoBuf.Length);
            stream.Position = 0;
            TspPacket packet = new TspPacket();

            // Deserialize reads XML, so the input must be an XML document for TspPacket. Malformed
            // data throws InvalidOperationException, and the as cast gives null for any other
            // result type.
            packet = _serializer.Deserialize(stream) as TspPacket;

            return packet;
        }

        /// <summary>
        /// Creates a command packet.
        /// </summary>
        /// <param name="cmdName">Name of the command.</param>
        /// <param name="id">The id.</param>
        /// <param name="number">The number.</param>
        /// <param name="dialMethod">The dial method.</param>
        private static TspPacket CreateCommand(CommandName cmdName, 
                                               uint id, 
                                               string number, 
                                               string dialMethod)
        {
            // The id is copied as given so that the response can repeat it.
            TspCommand cmd = new TspCommand();
            cmd.Name = cmdName;
            cmd.Id = id;
            
            #region params

            // A null or empty value adds no parameter, which is why the wrappers pass string.Empty
            // to leave one out. When both are given the number comes first: ("555", "tone") gives
            // [CmdNumber=555, CmdDialMethod=tone].
            if (!string.IsNullOrEmpty(number))
            {
                CommandParamType cpt = new CommandParamType();
                cpt.Name = CommandParamName.CmdNumber;
                cpt.Value = number;
                cmd.Parameters.Add(cpt);
            }

            if (!string.IsNullOrEmpty(dialMethod))
            {
                CommandParamType cpt = new CommandParamType();
                cpt.Name = CommandParamName.CmdDialMethod;
                cpt.Value = dialMethod;
                cmd.Parameters.Add(cpt);
            }

            #endregion

            TspPacket pkt = new TspPacket();
            pkt.Command = cmd;
            // Content must match the member set above, because TspPacket.ToString and the
            // NetworkManager formatter dereference the member that Content names.
            pkt.Content = ContentType.Command;

            return pkt;
        }

        /// <summary>
        /// Creates a Dial Command packet.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="number">The number.</param>
        /// <param name="dialMethod">The dial method.</param>
        public static TspPacket CreateDialCommand(uint id, string number, string dialMethod)
        {
            return CreateCommand(CommandName.CmdDial, id, number, dialMethod);
        }

        /// <summary>
        /// A dial with no dial method: the empty string keeps the method parameter out of the
        /// packet.
        /// </summary>
        public static TspPacket CreateDialCommand(uint id, string number)
        {
            return CreateCommand(CommandName.CmdDial, id, number, string.Empty);
        }

        /// <summary>
        /// A hang-up carries the number, if one is given, and never a dial method.
        /// </summary>
        public static TspPacket CreateHangUpCommand(uint id, string number)
        {
            return CreateCommand(CommandName.CmdHangUp, id, number, string.Empty);
        }

        /// <summary>
        /// Creates a notification packet.
        /// </summary>
        /// <param name="notifName">Name of the notif.</param>
        /// <param name="number">The number.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="System.ArgumentException">The number is null or empty.</exception>
        private static TspPacket CreateNotification(NotifName notifName, 
                                                    string number, 
                                                    string name)
        {
            TspNotification ntf = new TspNotification();
            ntf.Name = notifName;
            // Notifications always carry Id 0, since they answer no command.
            ntf.Id = 0;

            #region params

            // The name goes in first, so a list with both holds [ParamName, ParamNumber]; an empty
            // name is left out.
            if (!string.IsNullOrEmpty(name))
            {
                NotifParamType npt = new NotifParamType();
                npt.Name = NotifParamName.ParamName;
                npt.Value = name;
                ntf.Parameteres.Add(npt);
            }

            if (!string.IsNullOrEmpty(number))
            {
                NotifParamType npt = new NotifParamType();
                npt.Name = NotifParamName.ParamNumber;
                npt.Value = number;
                ntf.Parameteres.Add(npt);
            }
            else
            {
                // No packet is returned on this path. Each public wrapper passes its number
                // straight through, so a null or empty number from any caller ends up here.
                throw new ArgumentException("Number cannot be empty");
            }

            #endregion

            TspPacket pkt = new TspPacket();
            pkt.Notification = ntf;
            pkt.Content = ContentType.Notification;

            return pkt;
        }

        /// <summary>
        /// Wrappers without a name pass string.Empty, so their notifications carry only the number.
        /// </summary>
        public static TspPacket CreateLineBusyNotification(string number)
        {
            return CreateNotification(NotifName.NotifLineBusy, number, string.Empty);
        }

        public static TspPacket CreateLineBusyNotification(string number, string name)
        {
            return CreateNotification(NotifName.NotifLineBusy, number, name);
        }

        public static TspPacket CreateLineIdleNotification(string number)
        {
            return CreateNotification(NotifName.NotifLineIdle, number, string.Empty);
        }

        public static TspPacket CreateCallDroppedNotification(string number)
        {
            return CreateNotification(NotifName.NotifCallDropped, number, string.Empty);
        }

        public static TspPacket CreateCallEstablishedNotification(string number)
        {
            return CreateNotification(NotifName.NotifCallEstablished, number, string.Empty);
        }
        /// <summary>
        /// Creates a response packet
        /// </summary>
        /// <param name="val">The response value.</param>
        /// <param name="id">The id.</param>
        /// <param name="cmdName">Name of the command.</param>
        private static TspPacket CreateResponse(ResponseValue val, 
                                                uint id, 
                                                CommandName cmdName)
        {
            // A response has no parameters; its id and command come from the command being
            // answered.
            TspResponse res = new TspResponse();
            res.Id = id;
            res.Response = val;
            res.Command = cmdName;

            TspPacket pkt = new TspPacket();
            pkt.Response = res;
            pkt.Content = ContentType.Response;

            return pkt;
        }

        public static TspPacket CreateErrorResponse(uint id, CommandName cmdName)
        {
            return CreateResponse(ResponseValue.Error, id, cmdName);
        }

        /// <summary>
        /// Done has no builder here, so OK and Error are the only response values this class
        /// produces.
        /// </summary>
        public static TspPacket CreateOkResponse(uint id, CommandName cmdName)
        {
            return CreateResponse(ResponseValue.OK, id, cmdName);
        }
    }
}
