using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using com.yahoo.go.app;
using com.yahoo.go.app.protocol;
using com.yahoo.go.net;
using com.yahoo.go.util;
using Xunit;

namespace RallaLinNet.Tests
{
    // The photo screens: FlickrManager against the server stand-in (api flickr, the file
    // store, the image forwarder) on a free port, signed in as the stand-in's first member (m100).
    // The stand-in keeps what the tests change while it runs, so each test undoes its changes
    // through the client (a comment is removed, an uploaded photo deleted) where the client can.
    [Collection("RallaLin storage")]
    public class PhotosTests : IDisposable
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "rallalin-photos-" + Guid.NewGuid().ToString("N"));
        static PortalServer.Portal s_portal;
        readonly FlickrManager m_flickr;

        public PhotosTests()
        {
            Environment.SetEnvironmentVariable("JAVAX_RMS_DIR", Dir);
            StorageManager.setInitValues(100000, 3, 0, 4, 512 * 1024, false, false, false, false, false);
            StorageManager.reset(true, true, false);
            StorageManager.storeProtectedObject_NE(StorageManager.IMEI_KEY, "350000000000024");
            if (com.yahoo.go.skinui.Str.t == null)
            {
                com.yahoo.go.skinui.Str.t = new string[2000];
                for (int i = 0; i < com.yahoo.go.skinui.Str.t.Length; i++)
                    com.yahoo.go.skinui.Str.t[i] = "s" + i;
            }
            if (s_portal == null)
            {
                s_portal = PortalServer.Portal.start(0);
            }
            YHttp.initialize();
            YHttp.setRallaLinHost("127.0.0.1:" + s_portal.Port);
            // a signed-in device: the envelope carries its cookies
            YahooManager.setLogIn(true);
            com.yahoo.go.skinui.Str.s_commonStringsOK = true;
            StorageManager.storeDataObject_NE("FIC_DONE", javaNet.lang.Boolean.TRUE, StorageManager.STORE_NOW);
            YHttp.s_yCookie = "Y=v=1&n=test";
            YHttp.s_tCookie = "T=z=1";
            WidgetManager.createInstance();
            // a phone's screen: full-screen photos are fitted into it
            com.yahoo.go.skinui.ResolutionSkinData.Display_Width = 240;
            com.yahoo.go.skinui.ResolutionSkinData.Display_Height = 300;
            m_flickr = FlickrManager.getInstance();
            m_flickr.initialize();
            // the account is asked for once (the manager keeps the answer)
            var account = Service(Ticket.getUserTicket(1));
            m_flickr.getUserLoginStatus(account, true);
            if ((account.flags & Ticket.SENT) != 0)
                Assert.Equal(Ticket.DONE, Wait(account));
            Assert.Equal(FlickrManager.USER_STATUS_LOGGED_IN_YAHOO_FLICKR, m_flickr.getUserLoginStatus(Ticket.createOfflineTicket(), false));
        }

        public void Dispose()
        {
            Stores.CloseAndDelete(Dir);
        }

        // Runs a manager call as the panel does (a page of jobs, or a job of its own) and waits
        // for its ticket.
        static int Run(Action<Ticket> call, bool page = true)
        {
            var ticket = Ticket.getUserTicket(1);
            if (page)
                AbstractManager.startPage(FlickrManager.getInstance());
            call(ticket);
            if (page)
                AbstractManager.endPage();
            return Wait(ticket);
        }

        static int Wait(Ticket ticket)
        {
            for (int i = 0; i < 300 && ticket.resultStatus == -1; i++)
                Thread.Sleep(50);
            return ticket.resultStatus;
        }

        // the panel sends these requests in the multi-service envelope
        static Ticket Service(Ticket ticket)
        {
            ticket.flags &= ~Ticket.LEGACY_PROCESS;
            return ticket;
        }

        object[] Page(string album, string owner, int count = 20)
        {
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotosFromAlbum(t, album, owner, 1, count, 40, 40, 65536, true, false, false)));
            return m_flickr.getPhotosFromAlbum(Ticket.getUserTicket(1), album, owner, 1, count, 40, 40, 65536, false, false, false);
        }

        [Fact]
        public void MyPhotosGridDetailsAndFullScreen()
        {
            object[] page = Page("me", "me", 3);
            var pids = (string[])page[0];
            Assert.Equal(new[] { "p1003", "p1002", "p1001" }, pids);   // the newest first, three a page
            Assert.Equal(6, ((javaNet.lang.Integer)page[2]).intValue());
            var photo = (object[])((object[])page[1])[0];
            Assert.Equal("Lighthouse at dusk", photo[FlickrManager.IDX_PHOTO_NAME]);
            Assert.Equal("robin", photo[FlickrManager.IDX_PHOTO_FROM]);

            // details: description, tags, comment count
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotoDetails(t, "me", "p1001", "me", 40, 40, 65536, true, false)));
            var details = m_flickr.getCachedPhoto("me", "p1001", true);
            Assert.Equal(FlickrManager.PHOTO_OBJECT_TYPE_FULL, ((javaNet.lang.Integer)details[FlickrManager.IDX_PHOTO_TYPE]).intValue());
            Assert.Equal("harbour,crane", details[FlickrManager.IDX_PHOTO_TAGS]);
            Assert.StartsWith("The old red crane", (string)details[FlickrManager.IDX_PHOTO_DESC]);
            Assert.Equal(2, ((javaNet.lang.Integer)details[FlickrManager.IDX_PHOTO_COMMENT_COUNT]).intValue());

            // full screen through /dgw/fwd: the 640x480 placeholder fitted into the display
            m_flickr.setFullScreenPrefix();
            m_flickr.releaseFullScreenPhoto();
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getFullScreenPhoto(t, "me", "p1001", (string)details[FlickrManager.IDX_PHOTO_URL], (string)details[FlickrManager.IDX_PHOTO_SIG], 240, 320, 65536, false, true)));
            byte[] full = m_flickr.getFullScreenPhoto(Ticket.getUserTicket(1), "me", "p1001", (string)details[FlickrManager.IDX_PHOTO_URL], null, 240, 320, 65536, false, false);
            using (var image = Image.FromStream(new MemoryStream(full)))
                Assert.Equal(new Size(240, 180), image.Size);

            // the next page starts where this one ended
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotosFromAlbum(t, "me", "me", 4, 3, 40, 40, 65536, true, false, false)));
            var next = m_flickr.getPhotosFromAlbum(Ticket.getUserTicket(1), "me", "me", 4, 3, 40, 40, 65536, false, false, false);
            Assert.Equal(new[] { "p1005", "p1004", "p1006" }, (string[])next[0]);
        }

        [Fact]
        public void DetailsOfAPhotoLeaveItsIdInTheGrid()
        {
            // The details' record takes the photo's place in the grid, whose Return
            // opens the photo by the id the record holds
            string album = FlickrManager.DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID;
            int i = Array.IndexOf((string[])Page(album, "m201")[0], "p2003");
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotoDetails(t, album, "p2003", "m201", 40, 40, 65536, false, false)));
            object[] page = m_flickr.getPhotosFromAlbum(Ticket.getUserTicket(1), album, "m201", 1, 20, 40, 40, 65536, false, false, false);
            var photo = (object[])((object[])page[1])[i];
            Assert.Equal(FlickrManager.PHOTO_OBJECT_TYPE_FULL, ((javaNet.lang.Integer)photo[FlickrManager.IDX_PHOTO_TYPE]).intValue());
            Assert.Equal("p2003", photo[FlickrManager.IDX_PHOTO_PID]);
        }

        [Fact]
        public void IconsAScreenAsksForDoNotCancelItsPage()
        {
            // a screen queues its page, then the icons it shows (NavContentArea asks for them
            // right after building it)
            var ticket = Ticket.getUserTicket(1);
            AbstractManager.startPage(m_flickr);
            m_flickr.getPhotos(ticket, FlickrManager.DYNAMIC_ALBUM_LATEST_PHOTOS_ID, FlickrManager.DYNAMIC_ALBUM_LATEST_PHOTOS_ID, "", "", 1, 9, 40, 40, 65536, true, FlickrManager.METHOD_GET_LATEST_PHOTOS, false, true, false);
            AbstractManager.endPage();
            IconManager.getImageHolder("yicon://image/flickr", 40, 40);
            IconManager.requestQueuedIcons(true);
            Assert.Equal(Ticket.DONE, Wait(ticket));
        }

        [Fact]
        public void CentreShowsTheFirstPhotoOfEachChannelAndWhatIsNew()
        {
            // the photo centre asks for all channels at once, one photo each with its thumbnail
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getWidgetCenterData(t, true, 0, 1, 40, 40, 65536)));
            var stream = (object[])m_flickr.m_cachePCChannelData[FlickrManager.IDX_PC_CHANNELS_PHOTOSTREAM];
            Assert.Equal(new[] { "p1003" }, (string[])stream[FlickrManager.IDX_PHOTOS_PIDS]);
            var thumb = (byte[])((object[])((object[])stream[FlickrManager.IDX_PHOTOS_DATA])[0])[FlickrManager.IDX_PHOTO_DATA];
            using (var image = Image.FromStream(new MemoryStream(thumb)))
                Assert.Equal(new Size(40, 40), image.Size);
            var favourites = (object[])m_flickr.m_cachePCChannelData[FlickrManager.IDX_PC_CHANNELS_FAVORITES];
            Assert.Equal(new[] { "p2002" }, (string[])favourites[FlickrManager.IDX_PHOTOS_PIDS]);
            Assert.True(m_flickr.m_cachePCChannelStates[FlickrManager.IDX_PC_CHANNELS_PHOTOSTREAM]);

            // asked again with the channels' checksums: nothing new, the channels stay
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getWidgetCenterData(t, true, 0, 1, 40, 40, 65536)));
            Assert.False(m_flickr.m_cachePCChannelStates[FlickrManager.IDX_PC_CHANNELS_PHOTOSTREAM]);
            Assert.False(m_flickr.m_cachePCChannelStates[FlickrManager.IDX_PC_CHANNELS_RECENTACTIVITY]);
            Assert.Same(stream, m_flickr.m_cachePCChannelData[FlickrManager.IDX_PC_CHANNELS_PHOTOSTREAM]);
        }

        [Fact]
        public void SetsAndTheirPhotos()
        {
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getAlbums(Service(t), "me", false, true)));
            object[] sets = m_flickr.getAlbums(Ticket.getUserTicket(1), "me", false, false);
            Assert.Equal(new[] { "me", "s10", "s11" }, Array.ConvertAll(sets, a => (string)((object[])a)[FlickrManager.IDX_ALBUM_ID]));
            Assert.Equal("Harbour walk", ((object[])sets[1])[FlickrManager.IDX_ALBUM_NAME]);

            object[] page = Page("s11", "me");
            Assert.Equal(new[] { "p1005", "p1004" }, (string[])page[0]);

            // a set that is not there is an error of the server
            Assert.Equal(AbstractManager.TICKET_RC_SERVER_ERROR_PERMANENT, Run(t => m_flickr.getPhotosFromAlbum(t, "s99", "me", 1, 9, 40, 40, 65536, true, false, false)));
        }

        [Fact]
        public void ContactsAndTheirRecentPhotos()
        {
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getContacts(t, false)));
            object[] contacts = m_flickr.getContacts(Ticket.getUserTicket(1), false);
            Assert.Equal(new[] { "annika", "tomasz", "lucia" }, Array.ConvertAll(contacts, c => (string)((object[])c)[FlickrManager.IDX_CONTACT_USERNAME]));

            // a contact switched off in the settings is left out of the contacts' photos
            m_flickr.updateMyContacts(new[] { "m201", "m203" });
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotos(t, FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, "", "", 1, 9, 40, 40, 65536, true, FlickrManager.METHOD_GET_RECENT_CONTACTS_PHOTOS, true, true, false), false));
            object[] page = m_flickr.getPhotos(Ticket.getUserTicket(1), FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, "", "", 1, 9, 40, 40, 65536, false, FlickrManager.METHOD_GET_RECENT_CONTACTS_PHOTOS, true, true, false);
            Assert.Equal(new[] { "p2001", "p2002", "p2003", "p2201" }, (string[])page[0]);

            // a contact's own stream
            m_flickr.updateMyContacts(new[] { "m201", "m202", "m203" });
            object[] stream = Page(FlickrManager.DYNAMIC_ALBUM_CONTACT_PHOTOSTREAM_ID, "m202");
            Assert.Equal(new[] { "p2101", "p2102" }, (string[])stream[0]);
        }

        [Fact]
        public void ContactsPhotosBackAfterAnEmptyPageGiveTheCentreTileItsFirstPhoto()
        {
            Func<string[]> page = () =>
            {
                Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotos(t, FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, "", "", 1, 9, 40, 40, 65536, true, FlickrManager.METHOD_GET_RECENT_CONTACTS_PHOTOS, true, true, false), false));
                return (string[])m_flickr.getPhotos(Ticket.getUserTicket(1), FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, FlickrManager.DYNAMIC_ALBUM_RECENT_CONTACTS_ID, "", "", 1, 9, 40, 40, 65536, false, FlickrManager.METHOD_GET_RECENT_CONTACTS_PHOTOS, true, true, false)[0];
            };
            // a first centre (all channels and the contacts) and a panel's grid of 9, whose first
            // page is the tile's; every contact switched off in the settings: an empty page clears it
            m_flickr.m_cachePCChannelData = null;
            FlickrPanel.MAX_PICS_ON_GRID = 9;
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getWidgetCenterData(t, true, 0, 1, 40, 40, 65536)));
            Assert.NotNull(m_flickr.getContacts(Ticket.getUserTicket(1), false));
            m_flickr.updateMyContacts(new string[0]);
            Assert.Empty(page());

            // switched on again: the first page's first photo is the tile's, and the channel is seen
            m_flickr.updateMyContacts(new[] { "m201", "m202", "m203" });
            Assert.Equal("p2001", page()[0]);
            var channel = (object[])m_flickr.m_cachePCChannelData[FlickrManager.IDX_PC_CHANNELS_CONTACTSPHOTOS];
            Assert.Equal(new[] { "p2001" }, (string[])channel[FlickrManager.FIRST_PIDS]);
            Assert.False(m_flickr.m_cachePCChannelStates[FlickrManager.IDX_PC_CHANNELS_CONTACTSPHOTOS]);
            m_flickr.m_cachePCChannelData = null;   // the next centre is a first one again
            FlickrPanel.MAX_PICS_ON_GRID = 0;
        }

        [Fact]
        public void ActivityOnMyPhotos()
        {
            object[] month = Activity("30d");
            Assert.Equal(new[] { "p1003", "p1001", "p1005" }, Array.ConvertAll(month, a => (string)((object[])a)[FlickrManager.IDX_ACTIVITY_PHOTO_ID]));
            var comments = (object[])((object[])month[1])[FlickrManager.IDX_ACTIVITY_COMMENTS];
            Assert.Equal("I walked past it last week.", ((object[])comments[0])[4]);   // the latest comment first
            var marks = (object[])((object[])month[0])[FlickrManager.IDX_ACTIVITY_FAVORITES];
            Assert.Equal("annika", ((object[])marks[0])[1]);

            // a shorter interval keeps only what happened in it
            Assert.Equal(new[] { "p1003" }, Array.ConvertAll(Activity("8h"), a => (string)((object[])a)[FlickrManager.IDX_ACTIVITY_PHOTO_ID]));
        }

        object[] Activity(string interval)
        {
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getRecentActivity(t, FlickrManager.DYNAMIC_ALBUM_PHOTOS_ACTIVITY_ID, interval, FlickrManager.ACTIVITY_TYPE_PHOTOS, 1, 9, 40, 40, 65536, true, false, false)));
            return m_flickr.getRecentActivity(Ticket.getUserTicket(1), FlickrManager.DYNAMIC_ALBUM_PHOTOS_ACTIVITY_ID, interval, FlickrManager.ACTIVITY_TYPE_PHOTOS, 1, 9, 40, 40, 65536, false, false, false);
        }

        [Fact]
        public void CommentAddedShowsAndCanBeRemoved()
        {
            Assert.Empty(Comments("p2002", true));
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.createComment(t, "p2002", "Is that ice blue?"), false));
            object[] comments = Comments("p2002", true);
            Assert.Single(comments);
            var comment = (object[])comments[0];
            Assert.Equal("Is that ice blue?", comment[FlickrManager.IDX_COMMENT_TEXT]);
            Assert.Equal("robin", comment[FlickrManager.IDX_COMMENT_AUTHORNAME]);

            // the user may remove an own comment, not one of another member on another's photo
            // (the server's usage error); a photo that is not there is a permanent error, which
            // the client reports as a failed connection
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.deleteComment(t, (string)comment[FlickrManager.IDX_COMMENT_ID]), false));
            Assert.Empty(Comments("p2002", true));
            Assert.Equal(Ticket.USAGE_ERROR, Run(t => m_flickr.deleteComment(t, "c5"), false));
            Assert.Equal(Ticket.NETWORK_FAILURE, Run(t => m_flickr.createComment(t, "p9999", "hello"), false));
        }

        object[] Comments(string pid, bool refresh)
        {
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getComments(t, pid, refresh)));
            return m_flickr.getComments(Ticket.getUserTicket(1), pid, false);
        }

        [Fact]
        public void FavouriteMarkedShowsInFavourites()
        {
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.addToFavorites(Service(t), new[] { "p2003" }), false));
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getPhotos(t, FlickrManager.DYNAMIC_ALBUM_FAVORITES, FlickrManager.DYNAMIC_ALBUM_FAVORITES, "", "", 1, 9, 40, 40, 65536, true, FlickrManager.METHOD_GET_FAVORITE_PHOTOS, false, true, false)));
            object[] page = m_flickr.getPhotos(Ticket.getUserTicket(1), FlickrManager.DYNAMIC_ALBUM_FAVORITES, FlickrManager.DYNAMIC_ALBUM_FAVORITES, "", "", 1, 9, 40, 40, 65536, false, FlickrManager.METHOD_GET_FAVORITE_PHOTOS, false, true, false);
            Assert.Equal(new[] { "p2002", "p2003", "p2101" }, (string[])page[0]);
            Assert.Equal("1", ((object[])((object[])page[1])[1])[FlickrManager.IDX_PHOTO_IS_FAVORITE]);
        }

        static string Picture(int width, int height)
        {
            string file = Path.Combine(Dir, "pictures", "harbour.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var bitmap = new Bitmap(width, height))
            {
                var random = new Random(24);
                for (int x = 0; x < width; x++)
                    for (int y = 0; y < height; y++)
                        bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            return file;
        }

        [Fact]
        public void UploadedPhotoShowsInMyPhotosAndIsDeletedFromThere()
        {
            string file = Picture(400, 300);
            Assert.True(new FileInfo(file).Length > YHttp.MAX_UPLOAD_BYTES_PER_REQUEST);   // more than one piece

            // the phone's pictures: their names, then a page of thumbnails
            RallaLin.s_jadPhotoFolders = "file://" + Path.GetDirectoryName(file) + "/";
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getLocalPhotos(t, 0, 9, 40, 40, true)));
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getLocalPhotos(t, 0, 9, 40, 40, false)));
            object[] local = m_flickr.getLocalPhotos(Ticket.getUserTicket(1), 0, 9, 40, 40, false);
            string id = ((string[])local[0])[0];
            Assert.Equal("file://" + file, id);
            Assert.Equal(40, ((javax.microedition.lcdui.Image)((object[])local[1])[0]).getWidth());
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.uploadPhoto(t, id, "image/jpeg"), false));
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.addPhotoDetailsAfterUpload(t, id, null, "Harbour at noon", "Taken from the ferry", "harbour,ferry", FlickrManager.PRIVACY_PUBLIC), false));

            object[] page = Page("me", "me");
            var newest = (object[])((object[])page[1])[0];
            Assert.Equal("Harbour at noon", newest[FlickrManager.IDX_PHOTO_NAME]);
            Assert.Equal("harbour,ferry", newest[FlickrManager.IDX_PHOTO_TAGS]);

            // its grid cell and detail thumbnail, asked of the util service by address: the picture at the size asked
            string url = (string)newest[FlickrManager.IDX_PHOTO_URL];
            IconManager.getImageHolder(url, (string)newest[FlickrManager.IDX_PHOTO_SIG], null, 40, 40, true, true);
            IconManager.requestQueuedIcons(true);
            byte[] cell = null;
            for (int i = 0; i < 300 && (cell = IconManager.checkForCachedImageData(url, true, null, 40, 40, true)) == null; i++)
                Thread.Sleep(50);
            using (var image = new Bitmap(new MemoryStream(cell)))
            {
                Assert.Equal(new Size(40, 40), image.Size);
                Assert.NotEqual(image.GetPixel(5, 5), image.GetPixel(35, 35));   // not a blank
            }

            // the full screen is the uploaded picture itself (400x300), fitted into the display
            m_flickr.setFullScreenPrefix();
            string pid = (string)newest[FlickrManager.IDX_PHOTO_PID];
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.getFullScreenPhoto(t, "me", pid, (string)newest[FlickrManager.IDX_PHOTO_URL], "", 240, 320, 65536, false, true)));
            byte[] full = m_flickr.getFullScreenPhoto(Ticket.getUserTicket(1), "me", pid, (string)newest[FlickrManager.IDX_PHOTO_URL], "", 240, 320, 65536, false, false);
            using (var image = new Bitmap(new MemoryStream(full)))
            {
                Assert.Equal(new Size(240, 180), image.Size);
                Assert.NotEqual(image.GetPixel(10, 10), image.GetPixel(200, 150));   // not a blank
            }

            // marked on the grid and deleted: gone from the stream; another member's photo stays
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.deletePhotos(t, new[] { pid }, "me"), false));
            Assert.DoesNotContain(pid, (string[])Page("me", "me")[0]);
            Assert.Equal(Ticket.USAGE_ERROR, Run(t => m_flickr.deletePhotos(t, new[] { "p2001" }, "me"), false));
        }

        [Fact]
        public void ThePhonesMissingPicturesFolderHasNoPhotos()
        {
            // the folders as RallaLin.init asks the phone for them (none there): no photos, not a folder it can't read
            RallaLin.s_jadPhotoFolders = WMUtils.GetPictureFolders();
            RallaLin.s_photoFolders = null;
            try
            {
                Assert.Equal(Ticket.DONE, Run(t => m_flickr.getLocalPhotos(t, 0, 9, 40, 40, true)));
                Assert.Empty((string[])m_flickr.getLocalPhotos(Ticket.getUserTicket(1), 0, 9, 40, 40, false)[0]);
            }
            finally
            {
                RallaLin.s_photoFolders = null;
            }
        }

        [Fact]
        public void UploadOfAFileThatIsGoneFails()
        {
            // a file that is gone cannot be uploaded (the manager answers its failure, then its
            // job ends with an exception, which the worker reports as an internal error)
            Assert.Equal(AbstractManager.TICKET_RC_INTERNAL_ERROR, Run(t => m_flickr.uploadPhoto(t, "file://" + Path.Combine(Dir, "gone.jpg"), "image/jpeg"), false));
        }

        // A picture file whose upload is interrupted (canceled, as the device does when the user
        // or the connection ends it) once the first piece has been read.
        class InterruptedFile : javax.microedition.io.file.FileConnectionImpl
        {
            readonly byte[] m_data;
            readonly int[] m_status;
            public InterruptedFile(string path, byte[] data, int[] status) : base(path, javax.microedition.io.Connector.READ) { m_data = data; m_status = status; }
            public override long fileSize() { return m_data.Length; }
            public override javaNet.io.InputStream openInputStream()
            {
                return new Reader { File = this };
            }
            class Reader : javaNet.io.InputStream
            {
                public InterruptedFile File;
                int m_at;
                public override int read()
                {
                    if (++m_at == YHttp.MAX_UPLOAD_BYTES_PER_REQUEST && File.m_status[YHttp.UPLOAD_STATUS_ARRAY_IDX_BYTES] == 0)
                        File.m_status[YHttp.UPLOAD_STATUS_ARRAY_IDX_CANCELED] = 1;
                    return m_at <= File.m_data.Length ? File.m_data[m_at - 1] : -1;
                }
            }
        }

        [Fact]
        public void InterruptedUploadResumesFromTheStoredLength()
        {
            byte[] data = File.ReadAllBytes(Picture(500, 400));
            int[] status = new int[YHttp.UPLOAD_STATUS_ARRAY_SIZE];
            var file = new InterruptedFile(Path.Combine(Dir, "interrupted.jpg"), data, status);
            var http = new YHttp();
            Assert.ThrowsAny<IOException>(() => http.storeFileOntoFileserver("interrupted1000", file, "image/jpeg", YHttp.MAX_UPLOAD_BYTES_PER_REQUEST, false, status));
            Assert.Equal(YHttp.MAX_UPLOAD_BYTES_PER_REQUEST, status[YHttp.UPLOAD_STATUS_ARRAY_IDX_BYTES]);   // the first piece arrived

            // the next attempt asks the store how much it has and sends only the rest
            status[YHttp.UPLOAD_STATUS_ARRAY_IDX_CANCELED] = 0;
            string binaryId = http.storeFileOntoFileserver("interrupted1000", file, "image/jpeg", 15000, true, status);
            Assert.Equal(data.Length, status[YHttp.UPLOAD_STATUS_ARRAY_IDX_BYTES]);

            // the stored file is the picture, byte for byte
            FlickrManager.tempIdToBinaryId.put("interrupted", binaryId);
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.addPhotoDetailsAfterUpload(t, "interrupted", null, "Resumed", "", "", FlickrManager.PRIVACY_PUBLIC), false));
            var newest = (object[])((object[])Page("me", "me")[1])[0];
            Assert.Equal("Resumed", newest[FlickrManager.IDX_PHOTO_NAME]);
            using (var web = new System.Net.WebClient())
                Assert.Equal(data, web.DownloadData((string)newest[FlickrManager.IDX_PHOTO_URL]));
            Assert.Equal(Ticket.DONE, Run(t => m_flickr.deletePhotos(t, new[] { (string)newest[FlickrManager.IDX_PHOTO_PID] }, "me"), false));
        }
    }
}
