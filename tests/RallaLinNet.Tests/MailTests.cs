using System;
using System.IO;
using System.Net;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.util;
using javaNet.util;
using Xunit;

namespace RallaLinNet.Tests
{
    // The mail jobs through MailManager and the client's worker against the server stand-in
    // (stubs/PortalServer) on a free port, reached as the client's HTTP proxy. The stand-in keeps
    // one mailbox while it runs, so each test checks what it changes, not fixed totals.
    [Collection("RallaLin storage")]
    public class MailTests : IDisposable
    {
        /// <summary>
        /// A new directory for each run, so no storage from another class or run is reused; the
        /// environment variable must name it before StorageManager.reset runs.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-mail-" + Guid.NewGuid().ToString("N"));
        readonly PortalServer.Portal m_portal;
        /// <summary>
        /// The manager is one shared instance, so the constructor's freeResources is what clears
        /// the folders and headers an earlier test left cached.
        /// </summary>
        readonly MailManager m_mail = MailManager.getInstance();
        readonly string m_inbox;

        public MailTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            // Port 0 lets the system pick a free port, which the proxy below then uses.
            m_portal = PortalServer.Portal.start(0);
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", m_portal.Port);
            YHttp.initialize();
            YHttp.setRallaLinHost("rallalin.portal.example");
            // Cached state is dropped before initialize fetches the folders again; unless
            // initialize answers 0, every test fails here.
            m_mail.freeResources(0);
            Assert.Equal(0, Run(t => m_mail.initialize(t)));
            // The inbox id exists only after initialize, so it is read here and not in the field
            // initializer.
            m_inbox = m_mail.m_inboxId;
        }

        public void Dispose()
        {
            m_portal.stop();
            WebRequest.DefaultWebProxy = null;
            Stores.CloseAndDelete(Dir);
        }

        // Runs a job of the manager as the panels do and waits for its answer: its status, or 0
        // when the cache answered.
        int Run(Action<Ticket> job)
        {
            var ticket = Ticket.getUserTicket(1);
            // startPage and endPage bracket the job the way a panel's page does.
            AbstractManager.startPage(m_mail);
            job(ticket);
            AbstractManager.endPage();
            // Polls every 100 ms for up to 300 rounds, about 30 seconds. A resultStatus of -1
            // means no answer yet, and the CACHED flag means the getter answered at once with no
            // network job. On a timeout the -1 is returned, and the caller's Assert.Equal(0, ...)
            // fails.
            for (int i = 0; i < 300 && ticket.resultStatus == -1 && (ticket.flags & Ticket.CACHED) == 0; i++)
                Thread.Sleep(100);
            // CACHED is tested first, so a cached answer counts as 0 whatever resultStatus holds.
            return (ticket.flags & Ticket.CACHED) != 0 ? 0 : ticket.resultStatus;
        }

        // A getter's answer: fetched when not cached, then from the cache.
        T Get<T>(Func<Ticket, T> get) where T : class
        {
            // When the data had to be fetched, the first call returns null while the worker fills
            // the cache, and the second call with a new ticket reads it from there. When the data
            // was cached, value is already set and the second call is skipped.
            T value = null;
            Assert.Equal(0, Run(t => value = get(t)));
            return value ?? get(Ticket.getUserTicket(1));
        }

        object[] Headers(string fid, int start, int count)
        {
            // Flagging the folder makes this getHeaders fetch it again instead of serving the
            // cache.
            m_mail.flagFolderToRefresh();
            return Get(t => m_mail.getHeaders(t, fid, start, count));
        }

        // The header of a message in a folder as the server has it now, or null.
        object[] Header(string fid, string mid)
        {
            // Only the first 50 headers are searched, so a message past that position reads as
            // absent. Index 0 of the answer is the header vector, and each header keeps its
            // message id at index 5.
            var headers = (Vector)Headers(fid, 0, 50)[0];
            for (int i = 0; i < headers.size(); i++)
            {
                var h = (object[])headers.elementAt(i);
                if (mid.Equals(h[5]))
                    return h;
            }
            return null;
        }

        static int Flags(object[] header)
        {
            // A header keeps its flags boxed at index 4.
            return ((javaNet.lang.Integer)header[4]).intValue();
        }

        [Fact]
        public void FoldersCountTheirUnreadMailAndGiveTheirHeadersPageByPage()
        {
            Assert.Equal("Inbox", m_mail.getFolderName(m_inbox));
            Assert.NotNull(m_mail.getFidByType("sent"));
            Assert.NotNull(m_mail.getFidByType("trash"));
            // The manager holds two sender addresses for this account.
            Assert.Equal(2, m_mail.m_emailAddresses.size());

            object[] first = Headers(m_inbox, 0, 3);
            var page = (Vector)first[0];
            int total = ((javaNet.lang.Integer)first[1]).intValue();
            Assert.Equal(3, page.size());
            // A total above 3 guarantees that the second page is not empty.
            Assert.True(total > 3);
            // Asking from position 3 with a count of total leaves total minus 3 headers; for
            // example, a total of 8 gives 5 headers on the second page.
            var second = (Vector)Get(t => m_mail.getHeaders(t, m_inbox, 3, total))[0];
            Assert.Equal(total - 3, second.size());

            // newest first across the pages; the unread count is that of the headers
            long last = long.MaxValue;
            int unread = 0;
            for (int i = 0; i < total; i++)
            {
                // The first three headers come from the first page and the rest from the second,
                // shifted by 3.
                var h = (object[])(i < 3 ? page.elementAt(i) : second.elementAt(i - 3));
                // Index 3 holds the date as a decimal string, and no date may be later than the
                // one before it.
                long date = long.Parse((string)h[3]);
                Assert.True(date <= last);
                last = date;
                if ((Flags(h) & MailManager.FLAG_UNREAD) != 0)
                    unread++;
            }
            // Index 2 of the first answer is the folder's unread count, which must match the
            // headers counted as unread.
            Assert.Equal(unread, ((javaNet.lang.Integer)first[2]).intValue());
        }

        [Fact]
        public void AMessageIsReadInPartsWithItsImageAttachmentAndStaysRead()
        {
            // Asking for 10 characters gives a body of exactly 10 at index 11 and true at index
            // 12. Asking for 3000 gives false there, and the short body must be the start of the
            // full one.
            object[] part = Get(t => m_mail.getEmail(t, "m2", m_inbox, 10, true));
            Assert.Equal(10, ((string)part[11]).Length);
            Assert.True(((javaNet.lang.Boolean)part[12]).booleanValue());
            object[] whole = Get(t => m_mail.getEmail(t, "m2", m_inbox, 3000, true));
            Assert.False(((javaNet.lang.Boolean)whole[12]).booleanValue());
            Assert.StartsWith((string)part[11], (string)whole[11]);
            Assert.Equal("Bob Marsh", whole[2]);
            Assert.Equal("sam.tester@work.example", ContactsManager.getMailAddress(whole[7]));

            // the image comes fitted into the size asked
            var attachment = (object[])((Vector)whole[13]).elementAt(0);
            Assert.Equal("image/jpeg", attachment[2]);
            byte[] image = Get(t => m_mail.getImageAttachment(t, (string)attachment[3], (string)attachment[4], 160, 200));
            using (var bitmap = new System.Drawing.Bitmap(new MemoryStream(image)))
            {
                Assert.Equal(160, bitmap.Width);
                // A 160 by 120 bitmap from a 160 by 200 box means the width bounded the fit and
                // the height was not stretched to fill the box.
                Assert.Equal(120, bitmap.Height);
            }

            // read and unread are kept by the server
            Assert.Equal(0, Run(t => m_mail.setRead(t, "m2", m_inbox, true)));
            Assert.Equal(0, Flags(Header(m_inbox, "m2")) & MailManager.FLAG_UNREAD);
            Assert.Equal(0, Run(t => m_mail.setRead(t, "m2", m_inbox, false)));
            Assert.Equal(MailManager.FLAG_UNREAD, Flags(Header(m_inbox, "m2")) & MailManager.FLAG_UNREAD);
        }

        [Fact]
        public void AMovedOrDeletedMessageIsInItsNewFolder()
        {
            string travel = null;
            var folders = m_mail.getFolderMapping();
            // The folder mapping is keyed by id with the name as its value, so the Travel id is
            // found by its name.
            for (Enumeration e = folders.keys(); e.hasMoreElements();)
            {
                string fid = (string)e.nextElement();
                if ("Travel".Equals(folders.get(fid)))
                    travel = fid;
            }
            string trash = m_mail.getFidByType("trash");
            Assert.NotNull(Header(m_inbox, "m7"));

            // moveEmail only queues the move. The move reaches the server when
            // checkForPendingCommands runs on a ticket, and only then does Header see it.
            m_mail.moveEmail("m7", m_inbox, travel);
            Assert.Equal(0, Run(t => m_mail.checkForPendingCommands(t, true)));
            Assert.Null(Header(m_inbox, "m7"));
            Assert.NotNull(Header(travel, "m7"));

            var mids = new Vector();
            mids.addElement("m7");
            // moveEmails takes a vector of ids and goes through the same queue.
            m_mail.moveEmails(mids, travel, trash);
            Assert.Equal(0, Run(t => m_mail.checkForPendingCommands(t, true)));
            Assert.Null(Header(travel, "m7"));
            Assert.NotNull(Header(trash, "m7"));

            // Moving m7 back to the inbox leaves the shared mailbox as this test found it.
            m_mail.moveEmail("m7", trash, m_inbox);
            Assert.Equal(0, Run(t => m_mail.checkForPendingCommands(t, true)));
            Assert.NotNull(Header(m_inbox, "m7"));
        }

        [Fact]
        public void ARepliedAndAForwardedMessageAreSentFlaggedAndPastTheLimitACaptchaIsAsked()
        {
            string sent = m_mail.getFidByType("sent");
            var to = new Vector();
            to.addElement(ContactsManager.createContactItem("Carla", null, null, null, "carla@mail.example"));
            var from = (ContactsManager.ContactItem1)m_mail.m_emailAddresses.elementAt(0);

            // After the body, the arguments are the forwarded message and its folder, then the
            // replied message and its folder, then a captcha answer. Here m4 is replied to, and
            // bit 4 must then be set in m4's flags.
            Assert.Equal(0, Run(t => m_mail.sendEmail(t, "Re: Book club", from, to, new Vector(), new Vector(), "See you there.", null, null, "m4", m_inbox, null)));
            // The newest sent header comes first, so a one-header page from position 0 holds the
            // message just sent.
            var top = (object[])((Vector)Headers(sent, 0, 1)[0]).elementAt(0);
            Assert.Equal("Re: Book club", top[0]);
            Assert.Equal(4, Flags(Header(m_inbox, "m4")) & 4);

            // Here m2 is forwarded: the sent copy must carry bit 16 and m2 bit 8.
            Assert.Equal(0, Run(t => m_mail.sendEmail(t, "Fwd: Photos", from, to, new Vector(), new Vector(), "Look.", "m2", m_inbox, null, null, null)));
            top = (object[])((Vector)Headers(sent, 0, 1)[0]).elementAt(0);
            Assert.Equal("Fwd: Photos", top[0]);
            Assert.Equal(16, Flags(top) & 16);
            Assert.Equal(8, Flags(Header(m_inbox, "m2")) & 8);

            // more sends than the stand-in's limit a run: a captcha is asked, a wrong answer
            // asks again
            int status = 0;
            // Sends up to five times and stops at the first non-zero status, which must then be
            // the captcha request.
            for (int i = 0; i < 5 && status == 0; i++)
                status = Run(t => m_mail.sendEmail(t, "More", from, to, new Vector(), new Vector(), "", null, null, null, null, null));
            Assert.Equal(AbstractManager.TICKET_RC_CAPTCHAREQUEST, status);
            // The manager keeps the request. Index 0 is its image address, which ends in the id at
            // index 1, and index 4 carries the typed answer back with the next sendEmail.
            object[] captcha = m_mail.m_captchaRequest;
            Assert.EndsWith("/mail/captcha/" + captcha[1], (string)captcha[0]);
            captcha[4] = "wrong";
            Assert.Equal(AbstractManager.TICKET_RC_CAPTCHAREQUEST, Run(t => m_mail.sendEmail(t, "More", from, to, new Vector(), new Vector(), "", null, null, null, null, captcha)));
            // A wrong answer brings a new captcha with a different id.
            Assert.NotEqual(captcha[1], m_mail.m_captchaRequest[1]);
        }

        // The new-mail notification of a mail answer reaches the mail panel of the running
        // program; once built, the panel gets the manager's tickets through the display, so both
        // stay for the tests after the first.
        static void WithMailPanel()
        {
            // The table is filled with "s0" to "s1999" only when nothing has set it, so a lookup
            // by index gives a string instead of null. The display is likewise built only once.
            if (com.yahoo.go.skinui.Str.t == null)
            {
                com.yahoo.go.skinui.Str.t = new string[2000];
                for (int i = 0; i < com.yahoo.go.skinui.Str.t.Length; i++)
                    com.yahoo.go.skinui.Str.t[i] = "s" + i;
            }
            if (RallaLin.s_display == null)
                RallaLin.s_display = javax.microedition.lcdui.Display.getDisplay(RallaLin.s_rallalin ?? new RallaLin());
        }

        // Sends a message to the own address; true once the unread check found the inbox grown
        // and dropped its headers, so they are fetched again.
        bool SendToSelfAndCheck(string subject)
        {
            var to = new Vector();
            to.addElement(ContactsManager.createContactItem("Sam", null, null, null, "sam@mail.example"));
            Assert.Equal(0, Run(t => m_mail.sendEmail(t, subject, null, to, new Vector(), new Vector(), "Tickets", null, null, null, null, null)));
            // Polls up to 100 times, 100 ms apart, about 10 seconds. A null from getHeaders means
            // the inbox is no longer cached, so the unread check dropped it. The method returns
            // false if the headers stay cached.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                if (m_mail.getHeaders(Ticket.getUserTicket(1), m_inbox, 0, 50) == null)
                    return true;
            return false;
        }

        [Fact]
        public void AMessageToTheOwnAddressArrivesAsNewMailThatTheUnreadCheckFetches()
        {
            WithMailPanel();
            // Headers flags the inbox and fills the cache, so a later null from getHeaders can
            // only come from the unread check.
            object[] before = Headers(m_inbox, 0, 50);
            Assert.True(SendToSelfAndCheck("Note to self"));
            object[] after = Get(t => m_mail.getHeaders(t, m_inbox, 0, 50));
            // The total and the unread count each grow by one, and the newest header is the new
            // unread message.
            Assert.Equal(((javaNet.lang.Integer)before[1]).intValue() + 1, ((javaNet.lang.Integer)after[1]).intValue());
            Assert.Equal(((javaNet.lang.Integer)before[2]).intValue() + 1, ((javaNet.lang.Integer)after[2]).intValue());
            var top = (object[])((Vector)after[0]).elementAt(0);
            Assert.Equal("Note to self", top[0]);
            Assert.Equal(MailManager.FLAG_UNREAD, Flags(top) & MailManager.FLAG_UNREAD);
        }

        [Fact]
        public void NewMailAfterAMessageWasReadIsFoundByTheUnreadCheck()
        {
            WithMailPanel();
            // The first unread inbox header is marked read, so the check must still find new mail
            // after the unread count has gone down.
            var headers = (Vector)Headers(m_inbox, 0, 50)[0];
            string unread = null;
            for (int i = 0; i < headers.size() && unread == null; i++)
                if ((Flags((object[])headers.elementAt(i)) & MailManager.FLAG_UNREAD) != 0)
                    unread = (string)((object[])headers.elementAt(i))[5];
            Assert.Equal(0, Run(t => m_mail.setRead(t, unread, m_inbox, true)));
            Assert.True(SendToSelfAndCheck("After reading"));
        }

        [Fact]
        public void ARefreshWithNoCommandPendingGivesItsTicketBack()
        {
            // the panel's refresh flags the folder and waits for this ticket to fetch it again
            m_mail.flagFolderToRefresh();
            // With nothing queued, false must still finish the ticket with status 0; otherwise Run
            // waits its 30 seconds and returns -1.
            Assert.Equal(0, Run(t => m_mail.checkForPendingCommands(t, false)));
        }

        [Fact]
        public void AReplyAndAForwardCarryTheOriginalTextUnderTheTypedOne()
        {
            string sent = m_mail.getFidByType("sent");
            var to = new Vector();
            to.addElement(ContactsManager.createContactItem("Carla", null, null, null, "carla@mail.example"));
            string original = (string)Get(t => m_mail.getEmail(t, "m5", m_inbox, 3000, false))[11];
            // Each row holds the typed text, the forwarded message and the replied message: the
            // first row replies to m5, and the second forwards it.
            object[][] sends = { new object[] { "Renewed.", null, "m5" }, new object[] { "For you.", "m5", null } };
            foreach (object[] send in sends)
            {
                Assert.Equal(0, Run(t => m_mail.sendEmail(t, "Books", null, to, new Vector(), new Vector(), (string)send[0], (string)send[1], m_inbox, (string)send[2], m_inbox, null)));
                var top = (object[])((Vector)Headers(sent, 0, 1)[0]).elementAt(0);
                // The sent copy, read through the id at index 5 of the newest sent header, must be
                // the typed text, a blank line and then the whole original.
                Assert.Equal(send[0] + "\n\n" + original, Get(t => m_mail.getEmail(t, (string)top[5], sent, 3000, false))[11]);
            }
        }

        [Fact]
        public void TheFolderListStartsWithTheInboxAndSortsTheOthersByName()
        {
            // the panel's move-to-folder and folder choice lists (its start, which asks the mail
            // server, is left out)
            WithMailPanel();
            // The panel is made without running its constructor, so only the m_mailMan set by
            // reflection is present. The private getSortedFolder is then called with null.
            var panel = (MailPanel)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MailPanel));
            var bind = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            typeof(MailPanel).GetField("m_mailMan", bind).SetValue(panel, m_mail);
            var folders = (Vector)typeof(MailPanel).GetMethod("getSortedFolder", bind).Invoke(panel, new object[] { null });
            var names = new string[folders.size()];
            for (int i = 0; i < names.Length; i++)
                names[i] = ((string[])folders.elementAt(i))[1];
            // The inbox comes first, and the other folders follow by name.
            Assert.Equal(new[] { "Inbox", "Archive", "Drafts", "Sent", "Spam", "Trash", "Travel" }, names);
        }

        [Fact]
        public void AMessageThatIsGoneFailsItsTicket()
        {
            // A message id the mailbox does not hold must end the ticket with a non-zero status.
            Assert.NotEqual(0, Run(t => m_mail.getEmail(t, "nosuch", m_inbox, 100, true)));
        }
    }
}
