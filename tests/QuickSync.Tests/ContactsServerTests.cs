/*
 * Runs a ContactsServer subclass with fixed answers in a separate AppDomain and reaches it through
 * a named pipe. A client then sends commands as text and reads back plain results, payload echoes
 * and error strings. The test checks that command arguments, a payload after a line break, a
 * thrown ContactsServerException, an unknown command and a null result each produce their expected
 * reply. After the domain is unloaded, the pipe must be gone.
 */
using System;
using System.Collections.Specialized;
using Melvinor.Contacts;
using Xunit;

namespace QuickSync.Tests
{
    public class ContactsServerTests
    {
        /// <summary>
        /// Each override returns a fixed value or echoes an argument, so each reply shows which
        /// override ran and what it was given. ModContact throws and DelContact returns null to
        /// drive the two error replies.
        /// </summary>
        private class OneCardServer : ContactsServer
        {
            public OneCardServer(string name) : base(name) { }
            public override string GetId(NameValueCollection args) { return "id-Test"; }
            public override string GetName(NameValueCollection args) { return "Test"; }
            public override string GetPrio(NameValueCollection args) { return "5"; }
            public override string GetStatus(NameValueCollection args) { return ContactsSourceServer.Result.S_OK; }
            public override string GetSourceVersion(NameValueCollection args) { return "1"; }
            public override string GetContactsCount(NameValueCollection args) { return "1"; }
            public override string GetNextContact(NameValueCollection args) { return "BEGIN:VCARD\r\nN:Doe;John\r\nEND:VCARD"; }
            public override string ResetCursor(NameValueCollection args) { return ContactsSourceServer.Result.S_OK; }
            public override string ModContact(NameValueCollection args) { throw ContactsServerException.MissingPayload; }
            public override string DelContact(NameValueCollection args) { return null; }
            public override string AddContact(NameValueCollection args) { return args[ContactsSourceServer.Const.PAYLOAD]; }
            public override string GetFolders(NameValueCollection args) { return "1\r\nAll"; }
            /// <summary>
            /// Only "n=1" gives "OK", so the reply shows that "set-folder n=1" reached this
            /// override as the key n with the value "1".
            /// </summary>
            public override string SetFolder(NameValueCollection args) { return args["n"] == "1" ? "OK" : "ERROR"; }
            public override string FindByPhone(NameValueCollection args) { return args["phone"]; }
            public override string GetProviderInfo(NameValueCollection args) { return "OK"; }
        }

        /// <summary>
        /// The server in a domain of its own, as a source runs in a process of its own: the test ends it with the
        /// domain, so no later start of the program takes it for a running sources host.
        /// </summary>
        public class Source : MarshalByRefObject
        {
            public void Run(string name)
            {
                // The server is wrapped in SocketContactsServer, which the client reaches by the
                // name passed in here.
                new SocketContactsServer(new OneCardServer(name)).Run(true);
            }
        }

        [Fact]
        public void ServerFoundThroughItsPipeAnswersCommandsPayloadsAndErrors()
        {
            // A fresh Guid suffix makes the pipe name unique, so a leftover or parallel server
            // can't answer this client.
            var name = "melvinor.gds.contactsource.test" + Guid.NewGuid().ToString("N");
            // Reusing the current setup information lets the new domain load this test assembly
            // and its references.
            AppDomain domain = AppDomain.CreateDomain("Source", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                ((Source)domain.CreateInstanceAndUnwrap(typeof(Source).Assembly.FullName, typeof(Source).FullName)).Run(name);

                using (var client = new RemoteStringClient(name))
                {
                    Assert.Equal("id-Test", client.Invoke("get-id"));
                    Assert.Equal("OK", client.Invoke("set-folder n=1"));
                    Assert.Equal("+4989", client.Invoke("find-by-phone phone=+4989"));
                    // The text after the first CRLF arrives as the PAYLOAD argument, and
                    // AddContact returns it unchanged.
                    Assert.Equal("BEGIN:VCARD\r\nN:Roe;Jane\r\nEND:VCARD", client.Invoke("add-contact\r\nBEGIN:VCARD\r\nN:Roe;Jane\r\nEND:VCARD"));
                    Assert.Equal("ERROR: 'Payload needed!'", client.Invoke("mod-contact"));
                    Assert.Equal("ERROR: 'no such function: 'get-contact''", client.Invoke("get-contact"));
                    // A null result from DelContact reaches the client as the bare word "ERROR".
                    Assert.Equal("ERROR", client.Invoke("del-contact"));
                }
            }
            finally
            {
                // Unloading the domain in finally ends the server even when an assertion has
                // failed.
                AppDomain.Unload(domain);
            }
            // This is checked after the unload, so it shows the pipe closed together with the
            // domain.
            Assert.False(Melvinor.IO.NamedPipeStringClient.Exists(name));
        }
    }
}
