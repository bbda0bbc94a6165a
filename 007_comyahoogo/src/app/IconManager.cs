using com.yahoo.go.app.protocol;
using com.yahoo.go.j2me.wbxml;
using com.yahoo.go.net;
using com.yahoo.go.pim;
using com.yahoo.go.skinui;
using com.yahoo.go.util;

using javaNet.io;
using javaNet.lang;
using javaNet.util;


namespace com.yahoo.go.app
{

/// <summary>
/// The icon manager loads, manages and provides icons to the application.
/// 
/// No more than one instance of this class may ever be created.  Multiple
/// instances may result in race conditions due to the shared keys and objects
/// used.  The max instances is expressed using the MBOOSTER_MAX_INSTANCES constant.
/// </summary>
public class IconManager : AbstractManager, ImageLoader, IThreadRunnable
{
	/// <summary>
	/// Specifies the max number of icon managers allowed to be instantiated
	/// at one time.  Multiple managers may cause race conditions.
	/// </summary>
	internal const int MBOOSTER_MAX_INSTANCES = 1;

	public const int IDX_REQUEST_ITEM_URL = 0; // 1. item
	public const int IDX_REQUEST_ITEM_SIG = 1; // 2. item
	public const int IDX_REQUEST_ITEM_WIDTH = 2; // 3. item
	public const int IDX_REQUEST_ITEM_HEIGHT = 3; // 4. item
	public const int IDX_REQUEST_ITEM_CROP = 4; // 5. item
	public const int IDX_REQUEST_ITEM_IS_ICON = 5; // 6. item
	public const int IDX_REQUEST_ITEM_AVATARKEY = 6; // 7. item
	public const int IDX_REQUEST_ITEM_STORE_AS_DATA = 7; // 8. item
	public const int IDX_REQUEST_ITEM_IS_AVATAR = 8; // 9. item
	public const int IDX_REQUEST_ITEM_EXTRA = 9; // 10. item
	public const int ARRAY_LENGTH_REQUEST_ITEM = 10;

	/// <summary>
	/// The job id to get an icon.
	/// </summary>
	public const int JOBID_ICON_REQUEST = 1;

	/// <summary>
	/// Ticket state used by {@link ImageHolder} for regular image requests
	/// </summary>
	public const int TICKET_IMAGE_REQUEST = 1;
	/// <summary>
	/// At most 2 non-icon images and 5 icon holders are kept in memory. Older entries are evicted
	/// by least recent use.
	/// </summary>
	private const int MAX_CACHED_IMAGES = 2;
	private const int MAX_CACHED_IMAGE_HOLDER = 5;
	/// <summary>
	/// user YICON:// to get the default avatar from the skin 
	/// </summary>
	public const string DEFAULT_AB_AVATAR_URL = "yicon://person/avatar_ab";
	/// <summary>
	/// This url is used to request the contact avatar image when 
	/// the UID is in the form yid::&lt;YID&gt;
	/// </summary>
	public const string AVATAR_YID_URL = "avatar://yid/%1";
	/// <summary>
	/// This url is used to request the contact avatar image when 
	/// the UID is in the form abid::&lt;abid number&gt;
	/// </summary>
	public const string AVATAR_ABID_URL = "avatar://abid/%1";
	/// <summary>
	/// This url is used to request the native contact avatar image when 
	/// the UID is in the form nsid::&lt;nsid number&gt;
	/// </summary>
	public const string AVATAR_NSID_URL = "avatar://nsid/%1";

	private static LRUCache s_defaultAvatars = null;
	private static LRUCache s_cachedImages = null;
	private static LRUCache s_cachedImageHolder = new LRUCache(MAX_CACHED_IMAGE_HOLDER);
	private static IconManager inst = null;

	private static Hashtable m_imageItemQueue = new Hashtable();

	private static Vector m_badIconKeys = new Vector();
	private static Vector m_badAvatars = new Vector();
	private object m_sync = new object();
	private string[] m_keyHints = null;
	private int m_keyHintCount = 0;
	private bool m_jobStarted = false;
	private bool m_finalUpdate = false;

	private static RallaLinWeakReference s_previousIconJob = new RallaLinWeakReference(null);

	/// <summary>
	/// singleton constructor
	/// </summary>
	private IconManager() : base("util", "3.0.0")
	{
	}

	public static IconManager getInstance()
	{
		if (inst == null)
		{
			inst = new IconManager();
		}
		return inst;
	}

	public static void freeResources()
	{
		if (s_cachedImageHolder != null)
		{
			s_cachedImageHolder.clear();
		}

		if (s_cachedImages != null)
		{
			s_cachedImages.clear();
		}
	}

	/// <summary>
	/// Returns an ImageHolder instance that automatically loads the image.  If
	/// the specified ImageHolder has already been cached, it is cached by
	/// URL, and it is not requeued if the load has already been attempted.
	/// </summary>
	public static ImageHolder getImageHolder(string url, string sig, string infoText, int width, int height, bool crop, bool isIcon)
	{

		return getImageHolder(url, sig, infoText, null, width, height, crop, isIcon, null, false);
	}

	public static ImageHolder getImageHolder(string url, string sig, string infoText, string extra, int width, int height, bool crop, bool isIcon, object avatarKey, bool isAvatar)
	{

		string iconKey = getIconKey(url, width, height, crop, extra);
		ImageHolder image = null;

		// try cache first
		if (isIcon)
		{
			image = (ImageHolder)s_cachedImageHolder.get(iconKey);
			// A cached holder is reused only when its info text matches and it carries no overlay.
			// Otherwise a new holder replaces it under the same key.
			if (image != null && Util.isEqual(image.getInfoText(), infoText) && !image.hasIconOverlay())
			{
				return image;
			}
		}

		image = new ImageHolder(url);
		image.setLoader(getInstance());
		image.setInfoText(infoText);

		// we are passing in the url and sig in our userdata so that
		// we can build the request.  this is required because the
		// image cache doesn't actually know what the real url is, it's
		// just using a hashcode to assign reqeusts.

		object[] userData = new object[8];
		// This holder layout differs from the request array: 0 sig, 1 width, 2 height, 3 crop, 4
		// isIcon, 5 avatar key, 6 isAvatar, 7 extra. loadImage_func and equalsHints read these
		// same positions.
		userData[0] = sig;
		userData[1] = new Integer(width);
		userData[2] = new Integer(height);
		userData[3] = crop? Boolean.TRUE: Boolean.FALSE;
		userData[4] = isIcon? Boolean.TRUE: Boolean.FALSE;
		userData[5] = avatarKey;
		userData[6] = isAvatar? Boolean.TRUE: Boolean.FALSE;
		userData[7] = extra;
		image.setUserData(userData);
		image.setReloadImageIfNotAvailableShown(true);
		image.setNotAvailableImageType(1);
		image.setWidth(width);
		image.setHeight(height);

		// cache icon holders
		if (isIcon)
		{
			s_cachedImageHolder.put(iconKey, image);
		}

		// With testOnly set, cached data is only checked for presence and is not read. The holder
		// gets no data here; a missing image is queued instead.
		loadImage_func(image, true);
		return image;
	}

	///
	/// NOTE: Do not send the avatar key with this method.  Use the method
	/// above in cases where you need to pass the avatar key.
	///
	public static ImageHolder getImageHolder(string url, int width, int height)
	{

		return getImageHolder(url, null, null, width, height, false, true);
	}

	//
	// loadImage functions
	//

	public virtual void loadImage_func(ImageHolder loadImage)
	{
		loadImage_func(loadImage, false);
	}

	/*
	* Loads the requested image asynchronously, setting the image data of
	* the {@link ImageHolder} once the data is loaded.
	*/
	public static void loadImage_func(ImageHolder loadImage, bool testOnly)
	{

		string url = loadImage.getIdentifier();

		// Skip invalid URLs
		if (url == null || url.Length == 0)
		{
			return;
		}

		object userData = loadImage.getUserData();

		ImageItem1 imgItem = null;
		int width = loadImage.getForcedWidth();
		int height = loadImage.getForcedHeight();

		bool crop = false;
		bool isIcon = true;
		object avatarKey = null;
		string extra = null;
		bool isAvatar = false;

		if (userData is ImageItem1)
		{
			imgItem = (ImageItem1)userData;
		}
		else if (userData is object[])
		{
			object[] ui = (object[])userData;
			string sig = (string)ui[0];
			width = ((Integer)ui[1]).intValue();
			height = ((Integer)ui[2]).intValue();
			crop = ((Boolean)ui[3]).booleanValue();
			isIcon = ((Boolean)ui[4]).booleanValue();
			avatarKey = ui[5];
			isAvatar = ((Boolean)ui[6]).booleanValue();
			extra = (string)ui[7];
			imgItem = new ImageItem1(url, sig);
		}
		else
		{
			imgItem = new ImageItem1(url, (string)userData);
		}

		// We aren't supposed to load this image.
		if (width == -1 || height == -1)
		{
			return;
		}
		byte[] data = loadImage_func(imgItem, extra, isIcon, avatarKey, isAvatar, width, height, crop, testOnly);
		if (data != null)
		{
			loadImage.setLoadData(data, isIcon);
		}
	}

	public static byte[] loadImage_func(ImageItem1 imageItem, bool isIcon, int width, int height, bool crop)
	{

		return loadImage_func(imageItem, null, isIcon, null, false, width, height, crop, false);
	}

	public static byte[] loadImage_func(ImageItem1 imageItem, string extra, bool isIcon, object avatarKey, bool isAvatar, int width, int height, bool crop, bool testOnly)
	{

		bool exists = false;
		// With a null URL the key describes only size, crop and extra, so this key groups every
		// request of one size into one vector. __addServiceRequestIcons turns each vector into one
		// resource tag carrying that shared size.
		string iconKey = getIconKey(null, width, height, crop, extra);
		byte[] data = null;

		Vector v = (Vector)m_imageItemQueue.get(iconKey);

		if (v != null)
		{
			lock (v)
			{
				int size = v.size();
				for (int i = 0; i < size; i++)
				{
					object[] req = (object[])v.elementAt(i);
					// An identical pending request means nothing is queued and null is returned.
					// The avatar key is compared by reference.
					if (Util.isEqual(imageItem.url, req[IDX_REQUEST_ITEM_URL]) && Util.isEqual(imageItem.sig, req[IDX_REQUEST_ITEM_SIG]) && req[IDX_REQUEST_ITEM_AVATARKEY] == avatarKey && ((Boolean)req[IDX_REQUEST_ITEM_IS_ICON]).booleanValue() == isIcon)
					{
						exists = true;
						break;
					}
				}
			}
		}

		if (!exists)
		{
			bool queue = true;
			if (testOnly)
			{
				// Presence is checked without reading the data, so nothing is queued when any
				// cache or bad list already knows the key.
				queue = !testForCachedImageData(imageItem.url, extra, isIcon, avatarKey, width, height, crop, false);
			}
			else
			{
				data = checkForCachedImageData(imageItem, extra, isIcon, avatarKey, width, height, crop);
				if (data != null)
				{
					imageItem.data = data;
					queue = false;
				}
			}

			if (queue)
			{

				if (v == null)
				{
					v = new Vector();
					m_imageItemQueue.put(iconKey, v);
				}
				object[] request = new object[ARRAY_LENGTH_REQUEST_ITEM];
				request[IDX_REQUEST_ITEM_URL] = imageItem.url;
				request[IDX_REQUEST_ITEM_SIG] = imageItem.sig;
				request[IDX_REQUEST_ITEM_WIDTH] = new Integer(width);
				request[IDX_REQUEST_ITEM_HEIGHT] = new Integer(height);
				request[IDX_REQUEST_ITEM_CROP] = crop? Boolean.TRUE: Boolean.FALSE;
				request[IDX_REQUEST_ITEM_IS_ICON] = isIcon? Boolean.TRUE: Boolean.FALSE;
				request[IDX_REQUEST_ITEM_AVATARKEY] = avatarKey;
				request[IDX_REQUEST_ITEM_STORE_AS_DATA] = Boolean.FALSE;
				request[IDX_REQUEST_ITEM_IS_AVATAR] = isAvatar? Boolean.TRUE: Boolean.FALSE;
				request[IDX_REQUEST_ITEM_EXTRA] = extra;
				v.addElement(request);
			}
		}
		else
		{
			return null;
		}

		return data;
	}

	/// <summary>
	/// Queues a job requesting all icons queued so far.
	/// </summary>
	public static void requestQueuedIcons()
	{
		requestQueuedIcons(true);
	}

	public static void requestQueuedIcons(bool foreground)
	{
		// Queued work is handed to a job, so the holder cache and the bad-key lists are cleared.
		// This lets earlier failures be requested again.
		if (m_imageItemQueue.size() > 0)
		{
			s_cachedImageHolder.clear();
			m_badIconKeys.removeAllElements();
			m_badAvatars.removeAllElements();

			Ticket job = Ticket.getTicket(JOBID_ICON_REQUEST, 128);

			// THIS TICKET IS VITAL TO UI OPERATION

			job.flags &= ~1024;
			job.manager = getInstance();
			job.jobID = JOBID_ICON_REQUEST;
			job.jobParams = new object[] {m_imageItemQueue};

			if (foreground)
			{
				// Only the latest foreground icon job is kept. A still-queued earlier one is
				// removed, and its requests move into the new job.
				Ticket prevFgJob = s_previousIconJob.get() as Ticket;
				if (prevFgJob != null)
				{
					WorkerThread.removeJobFromQueue(prevFgJob);
					if (prevFgJob.isCanceled())
					{
						mergeIconQueue(m_imageItemQueue, (Hashtable)prevFgJob.jobParams[0]);
					}
				}
				s_previousIconJob = new RallaLinWeakReference(job);
				WorkerThread.queueForegroundJob(job);
			}
			else
			{
				WorkerThread.queueBackgroundJob(job);
			}

			// The job keeps the old map. Requests made from now on go into a fresh map and do not
			// change the one being serialized.
			m_imageItemQueue = new Hashtable();
		}
	}

	private static void mergeIconQueue(Hashtable target, Hashtable source)
	{
		Enumeration keys = source.keys();
		while (keys.hasMoreElements())
		{
			object key = keys.nextElement();
			Vector from = (Vector)source.get(key);
			Vector to = (Vector)target.get(key);
			if (to == null)
			{
				target.put(key, from);
			}
			else
			{
				for (int i = 0; i < from.size(); i++)
				{
					to.addElement(from.elementAt(i));
				}
			}
		}
	}

	/// <summary>
	/// Used to Request Icons that have to be shown immediately in the UI
	/// Icons under Widgets in a carousel or Icons shown in a full
	/// size chat Bubble</summary>
	/// <param name="ticketState">- the ticket state passed in from UI to denote state of request<br/>
	/// if all icons are already loaded, no ticket object is returned</param>
	/// <param name="iconsCarousel">- Widget Names for Widget selection carousel</param>
	/// <param name="iconsFullSizeBubble">- Usermoji Names for Bubble view</param>
	/// <returns>Ticket object that has all the required information to request immediate required icons</returns>
	public static Ticket getTicketForIconPreload(int ticketState, Vector iconsCarousel, Vector iconsFullSizeBubble)
	{
		Hashtable request = new Hashtable();

		// just preloading everything
		if (iconsCarousel == null)
		{
			iconsCarousel = new Vector();
		}
		iconsCarousel.addElement("yicon://carousel/gallery");
		iconsCarousel.addElement("yicon://carousel/widget");

		// We check the icons to see if they are already downloaded.
		int iconsSize = iconsCarousel.size();
		// Iterating downwards lets removeElementAt drop entries without skipping the next one.
		while (iconsSize-- > 0)
		{
			object icon = iconsCarousel.elementAt(iconsSize);
			string iconID = null;
			if (icon is string)
			{
				iconID = (string)icon;
			}
			else
			{
				iconID = (string)((object[])icon)[0];
			}

			// An icon is left out only when all three widget sizes are stored. Otherwise all three
			// sizes are requested again.
			if (isIconPreloaded(iconID, ResolutionSkinData.Widget_Icon_Size_BIG, ResolutionSkinData.Widget_Icon_Size_BIG) && isIconPreloaded(iconID, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML) && isIconPreloaded(iconID, ResolutionSkinData.Widget_Icon_Size_TNY, ResolutionSkinData.Widget_Icon_Size_TNY))
			{
				// Yea, all 3 sizes are already downloaded.
				// Let's remove it from the list to fetch.
				iconsCarousel.removeElementAt(iconsSize);
			}
		}

		addIconsToRequest(request, iconsCarousel, ResolutionSkinData.Widget_Icon_Size_BIG, ResolutionSkinData.Widget_Icon_Size_BIG);
		addIconsToRequest(request, iconsCarousel, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML);
		addIconsToRequest(request, iconsCarousel, ResolutionSkinData.Widget_Icon_Size_TNY, ResolutionSkinData.Widget_Icon_Size_TNY);

		if (!Util.isEmpty(iconsFullSizeBubble))
		{
			// The bubble size is the base size minus both offsets. For example, a base width of
			// 200 with offsets 10 and 10 gives a width of 180. deleteBubbleIcons must compute the
			// same values to hit the same keys.
			int width = ResolutionSkinData.Vitality_BaseWidth - ResolutionSkinData.Vitality_Offset_X1 - ResolutionSkinData.Vitality_Offset_X2;
			int height = ResolutionSkinData.Vitality_BaseHeight - ResolutionSkinData.Vitality_Offset_Y1 - ResolutionSkinData.Vitality_Offset_Y2;
			checkIconPreload(iconsFullSizeBubble, width, height);
			addIconsToRequest(request, iconsFullSizeBubble, width, height);
		}

		// Star ratings
		Vector starIcons = new Vector(10, 5);
		starIcons.addElement("yicon://symbols/rating_full");
		starIcons.addElement("yicon://symbols/rating_half");
		starIcons.addElement("yicon://symbols/rating_empty");
		starIcons.addElement("yicon://symbols/rating_not_rated");

		starIcons.addElement("yicon://symbols/left_triangle");
		starIcons.addElement("yicon://symbols/right_triangle");
		starIcons.addElement("yicon://symbols/arrow_up");

		starIcons.addElement("yicon://symbols/check");

		starIcons.addElement("yicon://symbols/bullet");
		checkIconPreload(starIcons, ResolutionSkinData.Width_SISQ, ResolutionSkinData.Height_SISQ);
		addIconsToRequest(request, starIcons, ResolutionSkinData.Width_SISQ, ResolutionSkinData.Height_SISQ);

		Vector waxOnIcons = new Vector(5, 5);
		waxOnIcons.addElement("yicon://misc/warning");
		waxOnIcons.addElement("yicon://misc/loading");
		checkIconPreload(waxOnIcons, ResolutionSkinData.Width_SIWI, ResolutionSkinData.Height_SIWI);
		addIconsToRequest(request, waxOnIcons, ResolutionSkinData.Width_SIWI, ResolutionSkinData.Height_SIWI);

		if (request.isEmpty())
		{
			return null;
		}

		Ticket job = Ticket.getTicket(ticketState);
		job.flags &= ~1024;
		job.manager = getInstance();
		job.jobID = JOBID_ICON_REQUEST;
		job.jobParams = new object[] {request};
		return job;
	}

	private static void addIconsToRequest(Hashtable request, Vector icons, int width, int height)
	{
		if (Util.isEmpty(icons))
		{
			return;
		}
		string iconKey = getIconKey(null, width, height, false, null);
		Vector v = (Vector)request.get(iconKey);
		if (v == null)
		{
			v = new Vector();
			request.put(iconKey, v);
		}
		int iconSize = icons.size();
		while (iconSize-- > 0)
		{
			object icon = icons.elementAt(iconSize);
			string iconID = null;
			string sig = null;
			if (icon is string)
			{
				iconID = (string)icon;
			}
			else
			{
				iconID = (string)((object[])icon)[0];
				sig = (string)((object[])icon)[1];
			}

			bool exists = false;
			int size = v.size();
			for (int i = 0; i < size; i++)
			{
				object[] req = (object[])v.elementAt(i);
				// Duplicates are matched on URL and sig only, within one size bucket.
				if (Util.isEqual(iconID, req[IDX_REQUEST_ITEM_URL]) && Util.isEqual(sig, req[IDX_REQUEST_ITEM_SIG]))
				{
					exists = true;
					break;
				}
			}

			if (!exists)
			{
				object[] request2 = new object[ARRAY_LENGTH_REQUEST_ITEM];
				request2[IDX_REQUEST_ITEM_URL] = iconID;
				request2[IDX_REQUEST_ITEM_SIG] = sig;
				request2[IDX_REQUEST_ITEM_WIDTH] = new Integer(width);
				request2[IDX_REQUEST_ITEM_HEIGHT] = new Integer(height);
				request2[IDX_REQUEST_ITEM_CROP] = Boolean.FALSE;
				request2[IDX_REQUEST_ITEM_IS_ICON] = Boolean.TRUE;
				request2[IDX_REQUEST_ITEM_AVATARKEY] = null;
				// Preload items are marked to be stored in the data area, and the presence check
				// at serialization and in isIconPreloaded looks there.
				request2[IDX_REQUEST_ITEM_STORE_AS_DATA] = Boolean.TRUE;
				request2[IDX_REQUEST_ITEM_IS_AVATAR] = Boolean.FALSE;
				v.addElement(request2);
			}
		}
	}

	private static void checkIconPreload(Vector icons, int width, int height)
	{
		// We check the icons to see if they are already downloaded.
		int iconsSize = icons.size();
		while (iconsSize-- > 0)
		{
			object icon = icons.elementAt(iconsSize);
			string iconID = null;
			if (icon is string)
			{
				iconID = (string)icon;
			}
			else
			{
				iconID = (string)((object[])icon)[0];
			}

			if (isIconPreloaded(iconID, width, height))
			{
				// Already downloaded. Just remove it from the list to fetch.
				icons.removeElementAt(iconsSize);
			}
		}
	}

	private static bool isIconPreloaded(string iconID, int width, int height)
	{
		string iconKey = getIconKey(iconID, width, height, false, null);
		byte[] data = (byte[])StorageManager.getDataObject_NE(iconKey);
		return data != null && data.Length > 0;
	}

	/// <summary>
	/// Refreshes the current RallaLin display if the main content (not overlay)
	/// has an icon currently being rendered that has just been updated
	/// </summary>
	private void notifyRallaLinForRedrawing(string[] keyHints)
	{
		// Only a Layout on top of the navigation content, and the component under it, are
		// invalidated for the hint keys. A full redraw happens only when there is no Layout and no
		// hints.
		Component content = RallaLin.s_navContent.getContent();
		if (content != null && content is Layout)
		{
			SkinManager.inst().startUpdate();
			try
			{
				((Layout)content).invalidateOnImageChange(keyHints);
				Component p = RallaLin.s_navContent.peekComponent();
				if (p != null && p is Layout)
				{
					((Layout)p).invalidateOnImageChange(keyHints);
					SkinManager.inst().redrawScreen();
				}
			}
			finally
			{
				SkinManager.inst().endUpdate();
			}
		}
		else if (keyHints == null)
		{
			RallaLin.s_rallalin.redrawModifiedContent();
		}
	}

	public override void processJob(Ticket ticket, YHttp http, WbxmlSerializer serializer, WbxmlParser parser, int job, object[] params_Renamed)
	{
	}

	/*
	* Checks the cache for the requested image data, returning null if the
	* data is not available.
	*/
	public static byte[] checkForCachedImageData(ImageItem1 imageItem, bool isIcon, int width, int height, bool crop)
	{
		return checkForCachedImageData(imageItem, null, isIcon, null, width, height, crop);
	}

	public static byte[] checkForCachedImageData(ImageItem1 imageItem, bool isIcon, object avatarKey, int width, int height, bool crop)
	{
		return checkForCachedImageData(imageItem, null, isIcon, avatarKey, width, height, crop);
	}

	public static byte[] checkForCachedImageData(ImageItem1 imageItem, string extra, bool isIcon, object avatarKey, int width, int height, bool crop)
	{
		if (imageItem.data == null)
		{
			imageItem.data = checkForCachedImageData(imageItem.url, extra, isIcon, avatarKey, width, height, crop);
		}

		return imageItem.data;
	}

	private static byte[] getDefaultAvatarFromCache()
	{
		string iconKey = getIconKey(IconManager.DEFAULT_AB_AVATAR_URL, ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar, false, null);
		byte[] avatar = (byte[])DelayedStoreCache.instance().getFromCache(iconKey);
		if (avatar == null)
		{
			avatar = (byte[])StorageManager.getDataObject_NE(iconKey);
		}
		return avatar;
	}

	public static byte[] checkForCachedImageData(string url, bool isIcon, object avatarKey, int width, int height, bool crop)
	{
		return checkForCachedImageData(url, null, isIcon, avatarKey, width, height, crop);
	}

	public static byte[] checkForCachedImageData(string url, string extra, bool isIcon, object avatarKey, int width, int height, bool crop)
	{
		string iconKey = getIconKey(url, width, height, crop, extra);
		byte[] data = null;

		if (m_badIconKeys.contains(iconKey))
		{
			// An empty array stands for a known failure. getWidgetIconData treats it like a miss
			// and falls back.
			data = new byte[0];
		}

		if (data == null && data == null)
		{
			if (isIcon)
			{
				data = (byte[])DelayedStoreCache.instance().getFromCache(iconKey);
				if (data == null)
				{
					data = (byte[])StorageManager.getDataObject_NE(iconKey);
					// A key the server answered with the default marker, or a failed avatar, is
					// served with the skin's default avatar instead.
					if (data == null && (s_defaultAvatars != null && s_defaultAvatars.containsKey(iconKey) || m_badAvatars.contains(iconKey)))
					{
						data = getDefaultAvatarFromCache();
					}
				}
			}
			else if (s_cachedImages != null)
			{
				data = (byte[])s_cachedImages.get(iconKey);
			}
		}

		return data;
	}

	/// <summary>
	/// Returns whether the specified image equals any of the specified hints.
	/// </summary>
	public static bool equalsHints(ImageHolder image, string[] hints)
	{

		if (hints != null)
		{
			object userData = image.getUserData();
			if (userData != null && userData is object[])
			{
				string url = image.getIdentifier();
				object[] ud = (object[])userData;
				int width = ((Integer)ud[1]).intValue();
				int height = ((Integer)ud[2]).intValue();
				bool crop = ((Boolean)ud[3]).booleanValue();
				string extra = (string)ud[7];
				string imageKey = getIconKey(url, width, height, crop, extra);

				for (int i = 0; i < hints.Length; i++)
				{
					string hint = hints[i];
					if (imageKey.Equals(hint))
					{
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Builds the cache key of an image.
	/// </summary>
	/// <param name="url">the url of the image</param>
	/// <param name="width">the width of the image</param>
	/// <param name="height">the height of the image</param>
	/// <param name="crop">whether the image is cropped</param>
	/// <param name="extra">the extra flags of the image</param>
	/// <returns>the key of the image</returns>
	public static string getIconKey(string url, int width, int height, bool crop, string extra)
	{
		if (url == null)
		{
			url = "<null>";
		}
		if (extra == null)
		{
			extra = "<null>";
		}

		StringBuffer imageKeyBuf = new StringBuffer(url.Length + 12);
		imageKeyBuf.append(height * 1000 + width);
		if (crop)
		{
			imageKeyBuf.append('C');
		}
		else
		{
			imageKeyBuf.append('N');
		}
		imageKeyBuf.append(extra);
		imageKeyBuf.append(url);

		return imageKeyBuf.ToString();
	}

	public static bool testForCachedImageData(string url, string extra, bool isIcon, object avatarKey, int width, int height, bool crop, bool onlyInDataArea)
	{
		string iconKey = getIconKey(url, width, height, crop, extra);
		if (!onlyInDataArea)
		{
			if (m_badIconKeys.contains(iconKey))
			{
				return true;
			}
			if (m_badAvatars.contains(iconKey))
			{
				return true;
			}
			if (s_defaultAvatars != null && s_defaultAvatars.containsKey(iconKey))
			{
				return true;
			}
		}
		if (isIcon)
		{
			if (!onlyInDataArea)
			{
				if (DelayedStoreCache.instance().containsObject(iconKey))
				{
					return true;
				}
				if (StorageManager.hasCacheObject(iconKey))
				{
					return true;
				}
			}
			if (StorageManager.hasDataObject(iconKey))
			{
				return true;
			}
		}
		else if (!onlyInDataArea && s_cachedImages != null)
		{
			return s_cachedImages.containsKey(iconKey);
		}

		return false;
	}

	public static ImageHolder getAvatar(UID uid)
	{
		string yid = uid.getYID();
		if (yid != null)
		{
			return getImageHolder(Util.buildString(AVATAR_YID_URL, new object[] {yid}), null, null, null, ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar, true, true, uid.findEntry(), true);
		}
		string nsid = uid.getNSID();
		if (nsid != null)
		{
			return getImageHolder(Util.buildString(AVATAR_NSID_URL, new object[] {nsid}), null, null, null, ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar, true, true, uid.findEntry(), true);
		}
		else if (uid.getABID() != null)
		{
			int[] fields = {45};
			object[] avatarData = AddressbookStorage.getInstance().getEntryFields(uid.findEntry(), fields);
			// Field 45 holds avatar flags, and an avatar URL is used only when the has-avatar bit
			// is set. Otherwise the skin default is used.
			if (avatarData != null && avatarData != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT)
			{
				if (avatarData[0] is byte[])
				{
					byte[] avatarInfo = (byte[])avatarData[0];
					const byte AddressbookStorage_AVATAR_FLAGS_HAS_AVATAR = 0x01;
					if ((avatarInfo[0] & AddressbookStorage_AVATAR_FLAGS_HAS_AVATAR) != 0)
					{
						return getImageHolder(Util.buildString(AVATAR_ABID_URL, new object[] {uid.getIdString()}), null, null, null, ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar, true, true, uid.findEntry(), true);
					}
				}
			}
			return getImageHolder(DEFAULT_AB_AVATAR_URL, ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar);
		}
		return null;
	}

	/*
	* Starts a query of the specified type.
	*/

	public override void startQuery(int type, WbxmlSerializer serializer)
	{
		serializer.startTag(3840);
		serializer.attribute(769, "" + (id++));
		serializer.attribute(773, timestamp);
		serializer.attribute(768, type);
	}

	public override void startCommand(int type, WbxmlSerializer serializer)
	{
		serializer.startTag(3843);
		serializer.attribute(768, type);
	}

	public override byte[] addServiceRequest(Ticket job)
	{

		object[] params_Renamed = job.jobParams;

		switch (job.jobID)
		{
			case JOBID_ICON_REQUEST:
				return __addServiceRequestIcons(job, (Hashtable)params_Renamed[0]);

		}

		return null;
	}

	public override void processServiceResponse(Ticket job, string version, InputStream response)
	{
		// Tickets of other jobs are returned with status 12 without reading the response.
		if (job != null && job.jobID != JOBID_ICON_REQUEST)
		{
			// other ticket, not ours to handle
			returnTicket(job, 12, null);
			return;
		}

		if (response != null)
		{
			Hashtable mapping = null;
			if (job != null && job.jobParams != null && job.jobParams.Length == 2)
			{
				mapping = (Hashtable)job.jobParams[1];
			}

			WbxmlParser serviceParser = new WbxmlParser();

			serviceParser.setInput(response, "UTF-8");

			__processServiceRequestIcons(job, serviceParser, mapping);
		}
		else
		{
			// if the response is null, the service must have failed
			// somewhere, and we should stop the ticket
			returnTicket(job, 12, null);
		}
	}

	/*
	* Builds the service request for the queued icons of the job.
	* 
	* @param job a RallaLin ticket that receives the request mapping
	* @param imageItemQueue the queued icon requests
	*/

	private byte[] __addServiceRequestIcons(Ticket job, Hashtable imageItemQueue)
	{

		if (imageItemQueue.size() > 0)
		{
			// Keyed by request index.
			Hashtable request = new Hashtable(10);
			ByteArrayOutputStream os = new ByteArrayOutputStream(1024);

			WbxmlSerializer serializer = new WbxmlSerializer();
			serializer.setOutput(os, "UTF-8");

			serializer.startDocument("UTF-8", null);
			startQuery(774, serializer);

			int resourceIdx = 0;
			Enumeration enumeration = imageItemQueue.elements();
			while (enumeration.hasMoreElements())
			{
				Vector v = (Vector)enumeration.nextElement();
				if (v.size() > 0)
				{
					object[] req = (object[])v.elementAt(0);
					int width = ((Integer)req[IDX_REQUEST_ITEM_WIDTH]).intValue();
					int height = ((Integer)req[IDX_REQUEST_ITEM_HEIGHT]).intValue();
					bool crop = ((Boolean)req[IDX_REQUEST_ITEM_CROP]).booleanValue();
					bool isIcon = ((Boolean)req[IDX_REQUEST_ITEM_IS_ICON]).booleanValue();
					bool recreateOnClientIfLoaded = Boolean.TRUE.Equals(req[IDX_REQUEST_ITEM_STORE_AS_DATA]);
					object avatarKey = req[IDX_REQUEST_ITEM_AVATARKEY];
					string extra = (string)req[IDX_REQUEST_ITEM_EXTRA];

					serializer.startTag(3847);
					serializer.attribute(769, Integer.ToString(++resourceIdx));
					serializer.attribute(776, Integer.ToString(width));
					serializer.attribute(777, Integer.ToString(height));
					if (!Util.isEmpty(extra))
					{
						serializer.attribute(783, extra);
					}
					if (crop)
					{
						serializer.attribute(778, "m");
						serializer.attribute(779, "m");
					}

					for (int i = 0; i < v.size(); ++i)
					{
						req = (object[])v.elementAt(i);
						string url = (string)req[IDX_REQUEST_ITEM_URL];
						string sig = (string)req[IDX_REQUEST_ITEM_SIG];

						// Items already present are left out of the request. When
						// recreateOnClientIfLoaded is set, only the data area counts as present,
						// so preload items missing there are fetched even if another cache holds
						// them.
						if (!(testForCachedImageData(url, extra, isIcon, avatarKey, width, height, crop, recreateOnClientIfLoaded)))
						{
							// The id is taken from the map size before the put, so the items get
							// the ids "0", "1", "2" and so on in the order written. The response
							// echoes these ids in attribute 769, and __processServiceRequestIcons
							// uses them to look the request up again.
							string ti = Integer.ToString(request.size());
							request.put(ti, req);
							serializer.startTag(3848);
							serializer.attribute(769, ti);
							serializer.attribute(780, url);
							if (sig != null)
							{
								serializer.attribute(781, sig);
							}
							serializer.endTag();
						}
					}
					serializer.endTag();
				}
			}

			serializer.endTag();
			serializer.endDocument();
			serializer.flush();

			// If every item was already present, no request body is returned at all. Otherwise the
			// job also carries the id map as a second parameter. processServiceResponse checks for
			// exactly two parameters to find this map.
			if (request.size() != 0)
			{
				job.jobParams = new object[] {imageItemQueue, request};
				return os.toByteArray();
			}
		}
		return null;
	}

	private static bool isDefaultAvatar(byte[] data)
	{
		const byte DEFAULT_AVATAR_MARKER_VALUE = (byte)0x9D;
		// The default avatar is a single byte equal to the marker. Any other length is real image
		// data.
		if (data != null && data.Length == 1 && data[0] == DEFAULT_AVATAR_MARKER_VALUE)
		{
			return true;
		}
		return false;
	}

	public virtual void startNotifyJob()
	{
		lock (m_sync)
		{
			// m_jobStarted is cleared at the start of run(). A hint added after that point
			// therefore schedules a new run rather than being lost.
			if (m_jobStarted)
			{
				return;
			}
			m_jobStarted = true;
		}

		RallaLin.callSeriallyWorkaround(this);
	}

	public virtual void run()
	{
		// The hints are copied and the counter reset inside the lock, but redrawing happens
		// outside it. This keeps the parser from blocking on screen work. On a final update the
		// hints are left in place and the buffer is not reset.
		bool finalUpdate = false;
		string[] keyHints = null;

		lock (m_sync)
		{
			m_jobStarted = false;

			finalUpdate = m_finalUpdate;
			if (!finalUpdate)
			{
				if (m_keyHintCount > 0)
				{
					keyHints = new string[m_keyHintCount];
					javaNet.lang.System.arraycopy(m_keyHints, 0, keyHints, 0, m_keyHintCount);
					m_keyHintCount = 0;
				}
			}
			else
			{
				m_finalUpdate = false;
			}
		}

		if (finalUpdate)
		{
			notifyRallaLinForRedrawing(null);
			PanelController controller = PanelController.smGetActiveWidgetInstance();
			if (controller != null)
			{
				controller.updatePersistedStateAfterImageLoad();
			}
		}
		else if (keyHints != null)
		{
			notifyRallaLinForRedrawing(keyHints);
		}
	}

	/*
	* Reads the icon response Wbxml message from the server.
	* 
	* @param serviceParser a WbxmlParser positioned on the response.
	* @param mapping hash table of the requests with their task ids
	* as keys
	*/

	private void __processServiceRequestIcons(Ticket job, WbxmlParser serviceParser, Hashtable mapping)
	{
		bool finalUpdate = false;
		bool responseEnded = false;

		while (!responseEnded)
		{

			int eventType = nextHandleErrors(serviceParser);
			if (eventType == WbxmlParser.END_DOCUMENT)
			{
				break;
			}

			switch (eventType)
			{
				case WbxmlParser.START_TAG:
					int name = serviceParser.getName();
					switch (name)
					{
						case 3841:
						case 3847:
							break;
						case 3848:
							string ti = serviceParser.findAttributeValueString(769);
							object[] request = null;
							if (mapping != null)
							{
								request = (object[])mapping.get(ti);
							}

							string url = null;
							int width = -1;
							int height = -1;
							bool crop = false;
							bool isIcon = true;
							object avatarKey = null;
							bool isAvatar = false;
							bool recreateOnClientIfLoaded = false;
							string extra = null;

							if (request != null)
							{
								url = (string)request[IDX_REQUEST_ITEM_URL];
								width = ((Integer)request[IDX_REQUEST_ITEM_WIDTH]).intValue();
								height = ((Integer)request[IDX_REQUEST_ITEM_HEIGHT]).intValue();
								crop = ((Boolean)request[IDX_REQUEST_ITEM_CROP]).booleanValue();
								isIcon = ((Boolean)request[IDX_REQUEST_ITEM_IS_ICON]).booleanValue();
								avatarKey = request[IDX_REQUEST_ITEM_AVATARKEY];
								recreateOnClientIfLoaded = Boolean.TRUE.Equals(request[IDX_REQUEST_ITEM_STORE_AS_DATA]);
								isAvatar = Boolean.TRUE.Equals(request[IDX_REQUEST_ITEM_IS_AVATAR]);
								extra = (string)request[IDX_REQUEST_ITEM_EXTRA];
							}
							else
							{
								// Without a mapping, the size and crop are read back from the
								// response attributes. If either number fails to parse it stays -1
								// and the item is skipped. In this branch extra is always null, so
								// the key has no extra part.
								url = serviceParser.findAttributeValueString(780);
								crop = "m".Equals(serviceParser.findAttributeValueString(778));
								string widthStr = serviceParser.findAttributeValueString(776);
								string heightStr = serviceParser.findAttributeValueString(777);
								try
								{
									width = Integer.parseInt(widthStr);
									height = Integer.parseInt(heightStr);
								}
								catch (System.FormatException)
								{
								}
							}

							if (!Util.isEmpty(url))
							{
								if (width != -1)
								{
									if (height != -1)
									{
										string iconKey = getIconKey(url, width, height, crop, extra);

										byte[] data = serviceParser.nextBytes();
										if (data != null)
										{
											// A one-byte marker answer is never stored for an
											// avatar request, so its key stays uncached. For an
											// icon request without an avatar key, the marker is
											// only recorded in s_defaultAvatars, and
											// checkForCachedImageData then serves the default
											// avatar bytes for that key.
											if (avatarKey == null || !isDefaultAvatar(data))
											{
												if (recreateOnClientIfLoaded)
												{
													StorageManager.storeDataObject_NE(iconKey, data, 2);
												}
												else if (isIcon)
												{
													if (isDefaultAvatar(data))
													{
														if (s_defaultAvatars == null)
														{
															// Default-avatar markers share the small holder
															// limit of 5 keys. Evicted keys are looked up and
															// requested again.
															s_defaultAvatars = new LRUCache(MAX_CACHED_IMAGE_HOLDER);
														}
														s_defaultAvatars.put(iconKey, Boolean.TRUE);
													}
													else if (avatarKey != null)
													{
														StorageManager.storeCacheObject_NE(iconKey, data, 2);
													}
													else
													{
														DelayedStoreCache.instance().putIntoCache(iconKey, data);
													}
													finalUpdate = true;
												}
												else
												{
													if (s_cachedImages == null)
													{
														s_cachedImages = new LRUCache(MAX_CACHED_IMAGES);
													}
													s_cachedImages.put(iconKey, data);
												}
											}
										}
										else
										{
											// No bytes means the server had no image. Listing the
											// key makes checkForCachedImageData return an empty
											// array for it, so it is not requeued until
											// requestQueuedIcons clears these lists.
											if (!isAvatar)
											{
												m_badIconKeys.addElement(iconKey);
											}
											else
											{
												m_badAvatars.addElement(iconKey);
											}
										}
										// Answered items are removed from the current queue, so
										// they are not sent again by a later requestQueuedIcons.
										string iconKeyNoSig = getIconKey(null, width, height, crop, extra);

										Vector v = (Vector)m_imageItemQueue.get(iconKeyNoSig);
										if (v != null)
										{
											lock (v)
											{
												int size = v.size();
												while (size-- > 0)
												{
													object[] req = (object[])v.elementAt(size);
													// The queue holds requests for every URL of one
													// size, so only entries with this URL and the same
													// icon flag are dropped. Iterating downwards keeps
													// removeElementAt from shifting entries not yet
													// visited.
													if (Util.isEqual(url, req[IDX_REQUEST_ITEM_URL]) && isIcon == ((Boolean)req[IDX_REQUEST_ITEM_IS_ICON]).booleanValue() && Util.isEqual(req[IDX_REQUEST_ITEM_URL], url))
													{
														v.removeElementAt(size);
													}
												}
											}
										}
										if (iconKey != null)
										{
											if (iconKey.Length > 0)
											{
												lock (m_sync)
												{
													// The hint buffer starts with 5 slots and doubles
													// when full, for example 5, then 10, then 20. It is
													// guarded by m_sync because run() drains it from
													// another call path.
													if (m_keyHints == null)
													{
														m_keyHints = new string[5];
													}
													else if (m_keyHintCount >= m_keyHints.Length)
													{
														string[] old = m_keyHints;
														m_keyHints = new string[m_keyHintCount * 2];
														javaNet.lang.System.arraycopy(old, 0, m_keyHints, 0, m_keyHintCount);
													}
													m_keyHints[m_keyHintCount] = iconKey;
													m_keyHintCount++;
												}
												// startNotifyJob coalesces calls: while a run is
												// already scheduled, further calls only add hints
												// and do not schedule another one.
												startNotifyJob();
											}
										}
									}
								}
							}
							break;

						default:
							serviceParser.skipCurrentTag();
							break;
					}

				break;

				case WbxmlParser.END_TAG:
					// The response ends at the close of tag 3841. Tag 3847 only groups items, so
					// its end tag is ignored.
					if (serviceParser.getName() == 3841)
					{
						responseEnded = true;
					}
				break;
			}
		}

		// A final update is flagged only if at least one icon entry was stored. run() then redraws
		// the whole content instead of the collected hints.
		if (finalUpdate)
		{
			lock (m_sync)
			{
				m_finalUpdate = true;
				startNotifyJob();
			}
		}

		// The ticket is returned with status 0 once parsing ends, whatever the individual items
		// produced.
		returnTicket(job, 0, null);
	}

	public virtual void parseResizeImageResponse(WbxmlParser parser, Hashtable mapping)
	{
		__processServiceRequestIcons(null, parser, mapping);
	}

	public static void refreshDefaultAvatar(string iconKey)
	{
		if (s_defaultAvatars != null)
		{
			s_defaultAvatars.remove(iconKey);
		}
		m_badAvatars.removeElement(iconKey);
	}

	public static void removeCachedImageHolder(string iconKey)
	{
		s_cachedImageHolder.remove(iconKey);
	}

	public override void stateChanged(Ticket ticket, int status)
	{
		returnTicket(ticket, 0, null);
	}

	public static void deleteCarouselIcons(Vector carouselIcons)
	{
		int numIcons = carouselIcons.size();
		while (numIcons-- > 0)
		{
			string name = (string)carouselIcons.elementAt(numIcons);
			// These are the same three sizes checked and requested in getTicketForIconPreload, so
			// all stored copies are removed.
			string iconKey = getIconKey(name, ResolutionSkinData.Widget_Icon_Size_BIG, ResolutionSkinData.Widget_Icon_Size_BIG, false, null);
			StorageManager.deleteDataObject_NE(iconKey);
			iconKey = getIconKey(name, ResolutionSkinData.Widget_Icon_Size_SML, ResolutionSkinData.Widget_Icon_Size_SML, false, null);
			StorageManager.deleteDataObject_NE(iconKey);
			iconKey = getIconKey(name, ResolutionSkinData.Widget_Icon_Size_TNY, ResolutionSkinData.Widget_Icon_Size_TNY, false, null);
			StorageManager.deleteDataObject_NE(iconKey);
		}
	}

	public static void deleteBubbleIcons(Vector bubbleIcons)
	{
		int width = ResolutionSkinData.Vitality_BaseWidth - ResolutionSkinData.Vitality_Offset_X1 - ResolutionSkinData.Vitality_Offset_X2;
		int height = ResolutionSkinData.Vitality_BaseHeight - ResolutionSkinData.Vitality_Offset_Y1 - ResolutionSkinData.Vitality_Offset_Y2;

		int numIcons = bubbleIcons.size();
		while (numIcons-- > 0)
		{
			string name = (string)bubbleIcons.elementAt(numIcons);
			string iconKey = getIconKey(name, width, height, false, null);
			StorageManager.deleteDataObject_NE(iconKey);
		}
	}

	public static byte[] getWidgetIconData(string name, int width, int height)
	{
		byte[] data = checkForCachedImageData(name, true, null, width, height, false);

		// An empty result means the icon failed on the server. The generic widget icon of the same
		// size is used then.
		if ((data == null) || (data.Length == 0))
		{
			// If the image has an empty URL then let us use fallback image
			data = checkForCachedImageData("yicon://carousel/widget", true, null, width, height, false);
		}
		return data;
	}
}

}
