/*
 * Draws one contact row of a virtual list. The component's attribute is a UID, which is resolved
 * to an address book entry. The fields listed in DATA_FIELDS are fetched for it in one call.
 * paintItem2 turns those fields into a display name, bit flags and a mode-dependent second line,
 * then hands them to the private paintItem, which draws the avatar, icons, text and a separator
 * line. The icon array, the default avatar and the online-status switch are static, so every
 * instance shares them. itemHeight must give the same total height that paintItem's layout uses.
 */
using System;

using com.yahoo.go.app;
using com.yahoo.go.pim;

using javax.microedition.lcdui;

namespace com.yahoo.go.skinui
{
/// <summary>
/// One instance renders rows in the list mode it was built with; setMode can change that mode
/// later.
/// </summary>
public class VirtualListRendererComponent : Component
{
    /// <summary>
    /// Values for m_mode; each selects how the second line is built and drawn.
    /// </summary>
    public const int MODE_LIST_VITALITY = 0;
    public const int MODE_LIST_PHONE_BOOK = 1;
    public const int MODE_LIST_CONTACTED = 2;
    public const int MODE_LIST_STATUS = 3;
    public const int MODE_LANDING_PAGE = 4;
    public const int MODE_SELECT_PHONENO_NO_CHECKBOX = 6;
    public const int MODE_SELECT_EMAIL_NO_CHECKBOX = 8;
    public const int MODE_LIST_MESSENGER_STATUS = 9;

    /// <summary>
    /// Slot numbers in s_images; ARRAY_LENGTH_ICONS is the size of that array.
    /// </summary>
    private const int ICON_STATUS_ONLINE = 0;
    private const int ICON_STATUS_OFFLINE = 1;
    private const int ICON_STATUS_BUSY = 2;
    private const int ICON_STATUS_IDLE = 3;
    private const int ICON_CONNECTION_AMC = 4;
    private const int ICON_CONNECTION_FLICKR = 5;
    private const int ICON_CONNECTION_YIM = 6;
    private const int ICON_CONNECTION_MULTIPLE = 7;
    private const int ICON_TYPE_CALL = 8;
    private const int ICON_TYPE_SMS = 9;
    private const int ICON_TYPE_MAIL = 10;
    private const int ICON_TYPE_OTHER = 11;
    private const int ICON_STATUS_RTC = 12;
    private const int ICON_STATUS_ONECONNECT = 13;
    private const int ARRAY_LENGTH_ICONS = 17;
    /// <summary>
    /// Bits OR'd into the local flags value in paintItem2 and tested in paintItem.
    /// </summary>
    private const int FLAG_IS_AMC = 1;
    private const int FLAG_IS_YIM = 2;
    private const int FLAG_IS_FLICKR = 4;
    private const int FLAG_STATUS_ONLINE = 8;
    private const int FLAG_STATUS_IDLE = 16;
    private const int FLAG_STATUS_BUSY = 32;
    private const int FLAG_STATUS_OFFLINE = 64;
    private const int FLAG_RECENT_TYPE_CALL = 128;
    private const int FLAG_RECENT_TYPE_SMS = 256;
    private const int FLAG_RECENT_TYPE_MAIL = 512;
    private const int FLAG_BEINGCOMBINED = 1024;
    /// <summary>
    /// Positions in the fields array returned for DATA_FIELDS; each constant must match the
    /// position of its storage field id in DATA_FIELDS.
    /// </summary>
    private const int IDX_FIELD_UID = 0;
    private const int IDX_FIELD_RELATION = 1;
    private const int IDX_FIELD_YAHOO_ID = 2;
    private const int IDX_FIELD_STATUS_TEXT = 3;
    private const int IDX_FIELD_VITALITY_QUEUE = 4;
    private const int IDX_FIELD_TEL_HOME = 5;
    private const int IDX_FIELD_TEL_WORK = 6;
    private const int IDX_FIELD_TEL_MOBILE = 7;
    private const int IDX_FIELD_TEL_PAGER = 8;
    private const int IDX_FIELD_TEL_FAX = 9;
    private const int IDX_FIELD_TEL_MISC = 10;
    private const int IDX_FIELD_PREFERRED_EMAIL = 11;
    private const int IDX_FIELD_PREFERRED_TEL_TYPE = 12;
    private const int IDX_FIELD_RECENT_OUTGOING_LASTTYPE = 13;
    private const int IDX_FIELD_RECENT_OUTGOING_LASTTIME = 14;
    private const int IDX_FIELD_ONLINESTATUS = 15;
    private const int IDX_FIELD_FIRSTNAME = 16;
    private const int IDX_FIELD_LASTNAME = 17;
    private const int IDX_FIELD_RECENT_STATUS_LASTTYPE = 18;
    private const int IDX_FIELD_REAL_YAHOO_ID = 19;
    private const int IDX_FIELD_MESSENGER_STATUS_TEXT = 20;
    private const int IDX_FIELD_FIRSTNAME2 = 21;
    private const int IDX_FIELD_NICKNAME = 22;

    /// <summary>
    /// The same margin value is used for the outer padding, the avatar offset and the text offsets.
    /// </summary>
    private static readonly int MARGIN = ResolutionSkinData.FTI_STANDARD_MARGIN_LR; // FTI Margin -- Left/Right

    /// <summary>
    /// Default avatar, loaded once by the first constructor and used when no contact avatar is
    /// found.
    /// </summary>
    private static ImageHolder s_avatar;
    /// <summary>
    /// Static switch, so displayOnlineStatus changes the rendering of every instance in
    /// MODE_LIST_MESSENGER_STATUS at once.
    /// </summary>
    private static bool s_showOnlineStatusForContacts = false;
    /// <summary>
    /// Icon cache filled once by initializeIcons and indexed by the ICON_ constants.
    /// </summary>
    private static ImageHolder[] s_images;
    private static readonly int[] VITALITY_CONSUMED_ALPHA_VALUES = {
        60, // start alpha value for 5 days consumed
        -1, // alpha pattern for 10 hours consumed -- same with normal state
        -1 // 5 hourr consumed
    };


   /// <summary>
   /// Storage field ids requested from the address book; the result array lines up with these
   /// positions, so fields[IDX_FIELD_X] holds the value of the id at that position.
   /// </summary>
   private static readonly int[] DATA_FIELDS = {
        1, /* IDX_FIELD_UID */
        45, /* IDX_FIELD_RELATION */
        21, /* IDX_FIELD_YAHOO_ID */
        49, /* IDX_FIELD_STATUS_TEXT */
        54, /* IDX_FIELD_VITALITY_QUEUE */
        7, /* IDX_FIELD_TEL_HOME */
        8, /* IDX_FIELD_TEL_WORK */
        9, /* IDX_FIELD_TEL_MOBILE */
        10, /* IDX_FIELD_TEL_PAGER */
        11, /* IDX_FIELD_TEL_FAX */
        12, /* IDX_FIELD_TEL_MISC */
        14, /* IDX_FIELD_PREFERRED_EMAIL */
        13, /* IDX_FIELD_PREFERRED_TEL_TYPE */
        57, /* IDX_FIELD_RECENT_OUTGOING_LASTTYPE */
        56, /* IDX_FIELD_RECENT_OUTGOING_LASTTIME */
        48, /* IDX_FIELD_ONLINESTATUS */
        3, /* IDX_FIELD_FIRSTNAME */
        5, /* IDX_FIELD_LASTNAME */
        52, /* IDX_FIELD_RECENT_STATUS_LASTTYPE */
        20, /* IDX_FIELD_REAL_YAHOO_ID */
        50, /* IDX_FIELD_MESSENGER_STATUS_TEXT */
        4, /* IDX_FIELD_FIRSTNAME2 */
        6, /* IDX_FIELD_NICKNAME */
    };

    /// <summary>
    /// Extra email field ids, fetched separately in MODE_SELECT_EMAIL_NO_CHECKBOX to count distinct
    /// addresses.
    /// </summary>
    private static readonly int[] EMAIL_FIELDS = {
        15,
        16
    };

    /// <summary>
    /// Order in which phone fields are tried; it holds IDX_ positions, not storage ids.
    /// </summary>
    private static int[] TELEPHONE_PRIORITY = {
        IDX_FIELD_TEL_HOME,
        IDX_FIELD_TEL_WORK,
        IDX_FIELD_TEL_MOBILE,
        IDX_FIELD_TEL_MISC,
        IDX_FIELD_TEL_PAGER,
        IDX_FIELD_TEL_FAX
    };

    private int m_mode;
    private bool m_selectable;
    /// <summary>
    /// UID string of the entry that is being combined; the matching row gets a shaded background
    /// and a fixed caption.
    /// </summary>
    private String unselectable = null;

    /// <summary>
    /// Loads the shared avatar and icons lazily; both checks make the image loading happen only for
    /// the first instance.
    /// </summary>
    public VirtualListRendererComponent(int mode, bool selectable)
    {
        m_mode = mode;
        m_selectable = selectable;

        if (s_avatar == null)
        {
            s_avatar = IconManager.getImageHolder("yicon://person/avatar_ab", ResolutionSkinData.Icon_Size_Avatar, ResolutionSkinData.Icon_Size_Avatar);
        }

        initializeIcons();
    }

    /// <summary>
    /// Global toggle: when false, messenger-status rows show neither the status icon nor the status
    /// text.
    /// </summary>
    public static void displayOnlineStatus(bool visible)
    {
        s_showOnlineStatusForContacts = visible;
    }

    public static bool getDisplayOnlineStatus()
    {
        return s_showOnlineStatusForContacts;
    }

    /// <summary>
    /// The uid is compared as a string against the entry's UID bytes decoded to a string, so it
    /// must use the same text form.
    /// </summary>
    public virtual void makeUnselectable(String uid){
        unselectable = uid;
    }

    public override void paint(Graphics g)
    {
        paint2(g);
    }

    /// <summary>
    /// Draws nothing while no attribute is set; a non-null attribute must be a UID, or the cast
    /// throws.
    /// </summary>
    private void paint2(Graphics g)
    {
        Object id=getAttribute();
        if (id != null) {
            paintItem(((UID)id).findEntry(), g, isSelected());
        }
    }

    public virtual void paintItem(Object id, Graphics g, bool isSelected)
    {
        paintItem2(id, g, isSelected);
    }

    /// <summary>
    /// Builds the row data. It resolves "yid:" strings, fetches fields, derives flags and line1 per
    /// mode, picks an avatar, and then calls the private paintItem.
    /// </summary>
    private void paintItem2(Object id, Graphics g, bool isSelected)
    {
        ImageHolder avatar = null;
        byte[] vitalityData = null;
        int flags = 0;

        // A "yid:" string is looked up by field 21, which is the id DATA_FIELDS lists for
        // IDX_FIELD_YAHOO_ID. For example, "yid:bob" searches for "bob".
        if (id is String) {
            String str = (String)id;
            if (str.StartsWith("yid:")) {
                id = AddressbookStorage.getInstance().findEntry(21, str.Substring(4));
            }
        }

        String name;
        Object[] fields=null;
        // A byte[] key reads the entry straight from storage. Anything else goes through
        // ContactManager with an offline ticket for the component's UID attribute.
        if(id is byte[]){
            fields = AddressbookStorage.getInstance().getEntryFields(id, DATA_FIELDS);
        } else {
            fields = ContactManager.getInstance().getContact((UID)getAttribute(), DATA_FIELDS, Ticket.createOfflineTicket(), true);
        }

        // When no fields are available the row is left unpainted, apart from whatever was already
        // drawn.
        if (fields == null) {
            return;
        }

        // With a key, the name comes from nickname and first/last name data. Without one, it is
        // "first last" joined by a space, or the string at table index 881 when both are invalid.
        if (id != null) {
            name = getDisplayNameFromData((String)fields[IDX_FIELD_NICKNAME], (String)fields[IDX_FIELD_FIRSTNAME], (String)fields[IDX_FIELD_FIRSTNAME2], (String)fields[IDX_FIELD_LASTNAME], id);
        } else {
            javaNet.lang.StringBuffer buffer = new javaNet.lang.StringBuffer();
            if (isValid(fields[IDX_FIELD_FIRSTNAME])) {
                buffer.append(fields[IDX_FIELD_FIRSTNAME]).append(" ");
            }
            if (isValid(fields[IDX_FIELD_LASTNAME])) {
                buffer.append(fields[IDX_FIELD_LASTNAME]);
            }
            name = buffer.Length == 0 ? Str.t[881] : buffer.ToString();
        }

        // An invalid yid becomes the empty string, so isYimEnabled returns false and the avatar
        // test below sees no yid.
        Object yid = VirtualListComponent.getYid((String)fields[IDX_FIELD_YAHOO_ID], (String)(fields[IDX_FIELD_REAL_YAHOO_ID]));
        if (!isValid(yid)) {
            yid = "";
        }
        if (isYimEnabled((String)yid)) {
            flags = flags | FLAG_IS_YIM;
        }
        // Bit 0 of the first relation byte marks the contact as AMC.
        if (fields[IDX_FIELD_RELATION] is byte[]) {
            byte[] arr = (byte[])fields[IDX_FIELD_RELATION];
            if ((arr[0] & 1) != 0) {
                flags = flags | FLAG_IS_AMC;
            }
        }

        // Status bits are tested in order 1, 4, 2, so only one status flag is set. For example, 6
        // (bits 4 and 2) gives idle and 0 gives offline. When the field is not an Integer, no
        // status flag is set.
        if (fields[IDX_FIELD_ONLINESTATUS] is javaNet.lang.Integer) {
            int onlineStatus = ((javaNet.lang.Integer)fields[IDX_FIELD_ONLINESTATUS]).intValue();
            if ((onlineStatus & 1) != 0) {
                flags = flags | FLAG_STATUS_ONLINE;
            } else if ((onlineStatus & 4) != 0) {
                flags = flags | FLAG_STATUS_IDLE;
            } else if ((onlineStatus & 2) != 0) {
                flags = flags | FLAG_STATUS_BUSY;
            } else {
                flags = flags | FLAG_STATUS_OFFLINE;
            }
        }

        if (fields[IDX_FIELD_VITALITY_QUEUE] is byte[]) {
            vitalityData = (byte[])fields[IDX_FIELD_VITALITY_QUEUE];
        }

        // A UID whose text starts with "nsid:" marks a Flickr contact.
        if (fields[IDX_FIELD_UID] != null && (new javaNet.lang.String((byte[])fields[IDX_FIELD_UID]).StartsWith((javaNet.lang.String)"nsid:"))) {
            flags = flags | FLAG_IS_FLICKR;
        }

        Object line1 = null;
        int statusType = 0;

        // The combined-entry check comes first, so it overrides every mode's second line with the
        // string at index 815.
        if (unselectable!=null && fields[IDX_FIELD_UID]!=null && new javaNet.lang.String((byte[])fields[IDX_FIELD_UID]).Equals((object)unselectable)) {
            flags = flags | FLAG_BEINGCOMBINED;
            line1 = Str.t[815];
        } else if (m_mode == MODE_LIST_VITALITY || m_mode == MODE_LANDING_PAGE) {
            // do not have to specify line1
        } else if (m_mode == MODE_SELECT_PHONENO_NO_CHECKBOX) {
            // Takes the last valid number in TELEPHONE_PRIORITY order. When two or more are valid,
            // the string at index 587 replaces it. For example, home and mobile both set gives
            // count 2.
            line1 = "";
            int count=0;
            for (int i = 0; i < TELEPHONE_PRIORITY.Length; i++) {
                object obj=fields[TELEPHONE_PRIORITY[i]];
                if(isValid(obj)){
                    line1=(String)obj;
                    count++;
                }
            }
            if (count>1){//over 1
                line1=Str.t[587];
            }
        } else if (m_mode == MODE_SELECT_EMAIL_NO_CHECKBOX) {
            // n counts the distinct addresses: the preferred one plus each extra field that is
            // valid and differs from it. For example, preferred "a@x" plus a different extra
            // address gives n = 2, so the string at index 898 is shown.
            line1 = fields[IDX_FIELD_PREFERRED_EMAIL];
            Object[] emailFields = AddressbookStorage.getInstance().getEntryFields(id, EMAIL_FIELDS);
            if (emailFields != null) {
                int n = fields[IDX_FIELD_PREFERRED_EMAIL] == null ? 0 : 1;
                if (isValid(emailFields[0]) && !emailFields[0].Equals(fields[IDX_FIELD_PREFERRED_EMAIL])) {
                    n += 1;
                }
                if (isValid(emailFields[1]) && !emailFields[1].Equals(fields[IDX_FIELD_PREFERRED_EMAIL])) {
                    n += 1;
                }
                if (n > 1) {
                    line1 = Str.t[898];
                } else if (line1 != null && name.ToUpper().Equals(WMUtils.SafeToUpper((String)line1))) {
                    line1 = null;
                }
            }
        } else if (m_mode == MODE_LIST_PHONE_BOOK) {

            // A preferred type of 7, 8 or 9 (the storage ids of home, work and mobile in
            // DATA_FIELDS) picks that number. Otherwise, or if that number is invalid, the loop
            // takes the first valid number in TELEPHONE_PRIORITY order.
            int tel_type = -1;
            Object obj = fields[IDX_FIELD_PREFERRED_TEL_TYPE];
            if (isValid(obj)) {
                tel_type = ((javaNet.lang.Integer)obj).intValue();
            }
            if (tel_type == 7) {
                line1 = fields[IDX_FIELD_TEL_HOME];
            } else if (tel_type == 8) {
                line1 = fields[IDX_FIELD_TEL_WORK];
            } else if (tel_type == 9) {
                line1 = fields[IDX_FIELD_TEL_MOBILE];
            }

            int i = 0;
            while (!isValid(line1) && i < TELEPHONE_PRIORITY.Length) {
                line1 = fields[TELEPHONE_PRIORITY[i++]];
            }
        } else if (m_mode == MODE_LIST_CONTACTED) {
            // The last type is used only when the last time is an Integer of at least 0.
            object tmp = fields[IDX_FIELD_RECENT_OUTGOING_LASTTIME];
            Object tmp2 = null;
            int lastTime = 0;
            if (tmp is javaNet.lang.Integer && ((javaNet.lang.Integer)tmp).intValue() >= lastTime) {
                lastTime = ((javaNet.lang.Integer)tmp).intValue();
                tmp2 = fields[IDX_FIELD_RECENT_OUTGOING_LASTTYPE];
            }
            if (tmp2 is javaNet.lang.Integer) {
                int f = ((javaNet.lang.Integer)tmp2).intValue();
                // The high bits give the contact method and the low 16 bits give the storage field
                // id. For example, 0x20009 gives the SMS flag and field 9, which is found at
                // position 7 (TEL_MOBILE), so line1 is the mobile number.
                int tMask = f & ~0xFFFF;
                int typeid = f & 0xFFFF;
                bool found = false;
                // Searches DATA_FIELDS from the end for the field id; the storage lookup below is
                // only needed when the field was not fetched already.
                for (int j = DATA_FIELDS.Length; j-- > 0; ) {
                    if (DATA_FIELDS[j] == typeid) {
                        line1 = fields[j];
                        found = true;
                        break;
                    }
                }
                if (!found) {
                    line1 = AddressbookStorage.getInstance().getEntryField(id, typeid);
                }
                // Only exact mask values set a flag; any other mask leaves no type flag, and
                // paintItem then shows the "other" icon.
                if (tMask == 0x10000) {
                    flags = flags | FLAG_RECENT_TYPE_CALL;
                } else if (tMask == 0x20000) {
                    flags = flags | FLAG_RECENT_TYPE_SMS;
                } else if (tMask == 0x40000) {
                    flags = flags | FLAG_RECENT_TYPE_MAIL;
                }
            }
        } else if (m_mode == MODE_LIST_STATUS) {
            // statusType stays 0 unless the recent status type is an Integer.
            line1 = (String)fields[IDX_FIELD_STATUS_TEXT];
            Object tmp = fields[IDX_FIELD_RECENT_STATUS_LASTTYPE];
            if (tmp is javaNet.lang.Integer) {
              statusType = ((javaNet.lang.Integer)tmp).intValue();
            }
        } else if (m_mode == MODE_LIST_MESSENGER_STATUS) {
          // A non-zero statusType is what lets paintItem draw the messenger status text.
          line1 = (String)fields[IDX_FIELD_MESSENGER_STATUS_TEXT];
          statusType = 1;
        }

        // Any non-string or unavailable value is normalised to "", so paintItem always gets a
        // string.
        if (!(line1 is String) ||!isValid(line1)) {
            line1 = "";
        }

        // An avatar is fetched only for contacts with a yid or the AMC flag; all other contacts,
        // or a failed fetch, get the shared default.
        if (avatar == null) {
            byte[] key = (byte[])fields[IDX_FIELD_UID];
            if ((yid != null && !yid.Equals("")) || (flags & FLAG_IS_AMC) != 0) {
                avatar = IconManager.getAvatar(UID.fromBytes(key));
            }
            if (avatar == null){
                avatar=s_avatar;
            }
        }

        paintItem(g, (byte[])id, isSelected, avatar, flags, name, (String)line1, vitalityData, statusType);
    }

    /// <summary>
    /// Lays out one row. The avatar sits at the margin, the name line and the second line follow to
    /// its right, and a one-pixel separator is drawn at the bottom.
    /// </summary>
    private void paintItem(Graphics g, byte[] key, bool isSelected, ImageHolder avatar, int flags, String name, String subline, byte[] vitalityData, int statusType)
    {
        // Width of one symbol plus its gap; subtracting IMAGE_MARGIN below leaves just the symbol
        // width.
        int imgSpace = ResolutionSkinData.Symbol_Size + ResolutionSkinData.IMAGE_MARGIN;
        int currentY = MARGIN;
        // Text starts two margins in, because MARGIN equals FTI_STANDARD_MARGIN_LR; the avatar
        // width is added later.
        int currentX = MARGIN + ResolutionSkinData.FTI_STANDARD_MARGIN_LR; //FTI Margin -- Left/Right
        int imageX = currentX;
        int h = System.Math.Max(ResolutionSkinData.Symbol_Size, Fonts.getHeight(2));
        // Vertical offset that centres a symbol in a line of height h, rounded. For example, h =
        // 18 and symbol 16 gives (2 / 2.0 + 0.5) = 1.5, truncated to 1.
        int py = (int)((h - ResolutionSkinData.Symbol_Size) / 2.0 + 0.5);

        // The highlight and the combine shading stop short of the bottom margin, so the separator
        // area stays uncovered.
        if (isSelected) {
            SkinManager.drawBoxEx(g, 0, 0, m_width, m_height - (MARGIN / 2) - 1, 1111);
        } else if ((flags & FLAG_BEINGCOMBINED) != 0){
            g.setColor(ResolutionSkinData.general_Search_Background_color);
            g.fillRect(0, 0, m_width, m_height - (MARGIN / 2) - 1);
        }

        g.setColor(0);

        if (avatar != null) {
            // The status icon is drawn only for YIM contacts in messenger-status mode with the
            // global toggle on. It is placed after the avatar, and it pushes the name right by its
            // width.
            bool drawStatus=((m_mode == MODE_LIST_MESSENGER_STATUS) && s_showOnlineStatusForContacts && ((flags & FLAG_IS_YIM) != 0));
            if(drawStatus){
                int imageIdx = ICON_STATUS_OFFLINE;
                if ((flags & FLAG_STATUS_ONLINE) != 0) {
                    imageIdx = ICON_STATUS_ONLINE;
                } else if ((flags & FLAG_STATUS_IDLE) != 0) {
                    imageIdx = ICON_STATUS_IDLE;
                } else if ((flags & FLAG_STATUS_BUSY) != 0) {
                    imageIdx = ICON_STATUS_BUSY;
                }
                // The icon is placed at the avatar's right edge plus one margin.
                s_images[imageIdx].draw(g, MARGIN + avatar.getWidth() + MARGIN, MARGIN, false);
                imageX = currentX + s_images[imageIdx].getWidth();
            }
            avatar.draw(g, MARGIN, MARGIN, false);
            imageX+=avatar.getWidth();
            currentX+=avatar.getWidth();
        }

        // Connection icon precedence: AMC replaces the YIM choice, and Flickr becomes the
        // "multiple" icon when another icon was already chosen.
        ImageHolder imageYimAMC = null;
        if ((flags & FLAG_IS_YIM) != 0) {
            imageYimAMC = (imageYimAMC == null) ? s_images[ICON_CONNECTION_YIM] : s_images[ICON_CONNECTION_MULTIPLE];
        }
        if ((flags & FLAG_IS_AMC) != 0) {
            imageYimAMC = s_images[ICON_CONNECTION_AMC];
        }
        if ((flags & FLAG_IS_FLICKR) != 0) {
            imageYimAMC = (imageYimAMC == null) ? s_images[ICON_CONNECTION_FLICKR] : s_images[ICON_CONNECTION_MULTIPLE];
        }

        // Space reserved at the right edge for the connection icon, or 0 when there is none.
        int extraImageWidth = (imageYimAMC == null) ? 0 : (imgSpace - ResolutionSkinData.IMAGE_MARGIN);

        // The name is shortened to fit between imageX and the reserved icon space.
        int nameAreaWidth=m_width - MARGIN - imageX - extraImageWidth;

        // render display name
        Fonts.drawString(Fonts.getShortenString(name, nameAreaWidth, 2), Fonts.getSkinFont(2),
                Fonts.getSkinColor(0), imageX, currentY, g);

        // The connection icon is drawn right-aligned on the name line.
        if (imageYimAMC != null) {
            imageYimAMC.draw(g, m_width - MARGIN - extraImageWidth, currentY, false);
        }

        // move to status/time values
        currentY += h + Fonts.getLineSpacing(2);

        // These modes draw line1 as plain text, indented past the avatar.
        if ((flags & FLAG_BEINGCOMBINED) != 0 || m_mode == MODE_LIST_PHONE_BOOK || m_mode == MODE_SELECT_PHONENO_NO_CHECKBOX || m_mode == MODE_SELECT_EMAIL_NO_CHECKBOX) {
            Fonts.drawString(Fonts.getShortenString(subline, m_width - MARGIN - currentX, 3), Fonts.getSkinFont(3),
                    Fonts.getSkinColor(3), currentX, currentY, g);
        } else if(m_mode==MODE_LIST_MESSENGER_STATUS){
            // Messenger status text needs both a non-zero statusType and the global toggle;
            // leftOffset stays 0, so the text aligns with currentX.
            if(statusType!=0){
                int leftOffset = 0;
                if(s_showOnlineStatusForContacts){
                    Fonts.drawString(Fonts.getShortenString(subline, m_width - MARGIN - currentX - leftOffset, 3), Fonts.getSkinFont(3),
                        Fonts.getSkinColor(3), currentX + leftOffset, currentY, g);
                }
            }
        } else if (m_mode == MODE_LIST_CONTACTED) {
            // The type icon defaults to "other"; the type flags are exclusive, so at most one
            // override applies.
            ImageHolder statusIcon = s_images[ICON_TYPE_OTHER];
            if ((flags & FLAG_RECENT_TYPE_CALL) != 0) {
                statusIcon = s_images[ICON_TYPE_CALL];
            }
            if ((flags & FLAG_RECENT_TYPE_SMS) != 0) {
                statusIcon = s_images[ICON_TYPE_SMS];
            }
            if ((flags & FLAG_RECENT_TYPE_MAIL) != 0) {
                statusIcon = s_images[ICON_TYPE_MAIL];
            }
            // The text is shifted past the icon by one symbol width plus letter spacing, and its
            // width is reduced by the same amount.
            int leftOffset = ResolutionSkinData.Symbol_Size + Fonts.getLetterSpacing(0);
            statusIcon.draw(g, currentX, currentY + py, isSelected);
            Fonts.drawString(Fonts.getShortenString(subline, m_width - MARGIN - currentX - leftOffset, 3), Fonts.getSkinFont(3),
                Fonts.getSkinColor(3), currentX + leftOffset, currentY, g);
        }

        // The row bottom is the end of the second line or the avatar's bottom, whichever is lower,
        // plus the margin. itemHeight uses the same arithmetic.
        currentY += h;
        if (avatar != null) {
            currentY = System.Math.Max(MARGIN + avatar.getHeight(), currentY);
        }
        currentY+=MARGIN ;

        // bottom line
        g.setColor(ResolutionSkinData.panel_all_SeparatorSpacer_color);
        // The separator is drawn one pixel tall at the final currentY; this is the +1 row in
        // itemHeight.
        g.fillRect(0, currentY, m_width + 1, 1);
        currentY++;

    }

    public virtual void setMode(int mode){
        m_mode=mode;
    }
    public override int getPreferredHeight()
    {
        return itemHeight();
    }

    public override void handleDeleteKey()
    {
    }

    public override bool isSelectable()
    {
        return m_selectable;
    }

    public override bool handleCallKey()
    {
        return false;
    }

    public static bool isYimEnabled(String id)
    {
        return (id != null) && (id.Length > 0);
    }

    public static String getDisplayNameFromUID(Object id)
    {
        String displayName;
        if (id is UID) {
            displayName = AddressbookStorage.getInstance().getEntryDisplayName(((UID)id).findEntry());
        } else {
            displayName = AddressbookStorage.getInstance().getEntryDisplayName(id);
        }
        return (displayName == null) ? Str.t[881] : displayName;
    }

    public static String getDisplayNameFromData(String nickName, String firstName, String firstName2, String lastName, Object key)
    {
        String displayName = AddressbookStorage.getInstance().getDisplayNameFromAvailableData(nickName, firstName, firstName2, lastName);
        if (displayName == null) {
            displayName = AddressbookStorage.getInstance().getEntryDisplayNameFromAdditionalFields(key);
        }
        return (displayName == null) ? Str.t[881] : displayName;
    }

    /// <summary>
    /// Row height: e is the line height, d is two lines plus spacing, and the taller of d and the
    /// avatar is padded by two margins plus one for the separator. For example, a margin of 4, font
    /// 18, spacing 2 and avatar 32 gives 8 + 38 + 1 = 47.
    /// </summary>
    public static int itemHeight()
    {
        int e = System.Math.Max(ResolutionSkinData.Symbol_Size, Fonts.getHeight(2));
        int d = e * 2 + Fonts.getLineSpacing(2);
        return 2 * MARGIN + System.Math.Max(ResolutionSkinData.Icon_Size_Avatar, d) + 1;
    }

    /// <summary>
    /// Runs once per process, because of the null check. Slots 0 to 13 get images, and
    /// ICON_STATUS_RTC shares the YIM holder.
    /// </summary>
    private static void initializeIcons()
    {
        if (s_images == null) {
            s_images = new ImageHolder[ARRAY_LENGTH_ICONS];
            s_images[ICON_STATUS_ONLINE] = IconManager.getImageHolder("yicon://vitality/available", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_STATUS_OFFLINE] = IconManager.getImageHolder("yicon://vitality/offline", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_STATUS_BUSY] = IconManager.getImageHolder("yicon://vitality/busy", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_STATUS_IDLE] = IconManager.getImageHolder("yicon://vitality/idle", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_CONNECTION_FLICKR] = IconManager.getImageHolder("yicon://image/flickr", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_CONNECTION_YIM] = IconManager.getImageHolder("yicon://vitality/yim", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_STATUS_RTC] = s_images[ICON_CONNECTION_YIM];
            s_images[ICON_STATUS_ONECONNECT] = IconManager.getImageHolder("yicon://vitality/status_update", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_CONNECTION_AMC] = IconManager.getImageHolder("yicon://vitality/new_review", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_CONNECTION_MULTIPLE] = IconManager.getImageHolder("yicon://vitality/family", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_TYPE_CALL] = IconManager.getImageHolder("yicon://symbols/rating_empty", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_TYPE_SMS] = IconManager.getImageHolder("yicon://symbols/rating_full", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_TYPE_MAIL] = IconManager.getImageHolder("yicon://symbols/rating_half", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
            s_images[ICON_TYPE_OTHER] = IconManager.getImageHolder("yicon://symbols/rating_not_rated", ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
        }
    }

    /// <summary>
    /// Rejects null and the storage's not-available marker; the marker is compared by reference.
    /// </summary>
    public static bool isValid(Object o)
    {
        return o != null && !(o == AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT);
    }

    /// <summary>
    /// Ids below 21 read field 49 (the status text id in DATA_FIELDS), and the others read field
    /// 55. Both return null when the field is the not-available marker.
    /// </summary>
    private String getMessageForVitality(byte b, byte[] key)
    {
        Object value;
        if (b < 21) {
            value = AddressbookStorage.getInstance().getEntryField(key, 49);
            return (value != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT) ? (String) value : null;
        }

        Object result = AddressbookStorage.getInstance().getEntryField(key, 55);
        return (result != AddressbookStorage.FIELD_NOT_AVAILABLE_OBJECT) ? (String) result : null;
    }

    /// <summary>
    /// Makes the same offline-ticket ContactManager request that paintItem2 uses for non-byte[]
    /// ids; a null result means the data is not cached yet.
    /// </summary>
    public virtual bool needsContactFetch()
    {
        return null==ContactManager.getInstance().getContact((UID)getAttribute(), DATA_FIELDS, Ticket.createOfflineTicket(), true);
    }

    /// <summary>
    /// "flickr" icons live under the image path and all other names under the vitality path.
    /// </summary>
    private static String getBaseUrl(String imageName)
    {
        if (imageName.Equals("flickr")) {
            return "yicon://image/";
        }

        return "yicon://vitality/";
    }

    public static ImageHolder getStatusSourceIcon(int type)
    {
        if (!VitalityManager.isThirdPartyStatusSource(type)) {
            return null;
        }

        String name = VitalityManager.getStatusSourceString(type);

        javaNet.lang.StringBuffer buffer = new javaNet.lang.StringBuffer(40);
        buffer.append(getBaseUrl(name));
        buffer.append(name);

        return IconManager.getImageHolder(buffer.ToString(), ResolutionSkinData.Symbol_Size, ResolutionSkinData.Symbol_Size);
    }
}
}
