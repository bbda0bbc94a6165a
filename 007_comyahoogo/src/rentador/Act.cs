/*
 * Plays small advertisements inside a MIDP application and wraps the host's display, connection,
 * player, thread and timer calls so the ad can follow them. An ad arrives as a container that
 * disassemble unpacks into bufferList. parseBuffer turns one buffer into the parallel screen,
 * element, effect, action, rule and font arrays. staticRun (or nextAdvertFrame in slave mode)
 * computes frames, and paint composites each visible element's pixel buffer through wipe, scale,
 * rotate, anti-alias and alpha steps. Per-advert counters round-trip through record 1 of the
 * record store via storeState and parseBuffer. Instances built with the four-argument constructor
 * run one ad-server exchange, which can write batch data into records 2 onward.
 */
using System;
using System.Threading;

namespace com.yahoo.go.rentador
{
    using javax.microedition.lcdui;
    using javax.microedition.midlet;
    using javax.microedition.media;
    using javax.microedition.rms;
    using javaNet.io;
    using javaNet.util;

    public partial class Act : Canvas
    {
        /// <summary>
        /// Flag bit in initAdvertFlags: when set, staticRun stops the ad on any key press instead
        /// of doing element selection.
        /// </summary>
        public const int INIT_ADVERT_FLAGS_ANY_KEY_STOPS = 0x1;

        /// <summary>
        /// Flag bit in initAdvertFlags: when set, updateDisplaySize ignores device sizes, so the
        /// size given to the slave-mode initAdvert overload stays in force.
        /// </summary>
        public const int INIT_ADVERT_FLAGS_SLAVE_MODE = 0x2;

        /// <summary>
        /// Connection budget in milliseconds; it seeds connectionRemainingTime, and waitConnection
        /// scales the progress bar against it.
        /// </summary>
        private const int CONNECTION_TIMEOUT = 45000;

        /// <summary>
        /// objectMode value for the instance that draws the ad (the no-argument constructor).
        /// </summary>
        private const int OBJECT_MODE_PLAYER = 0;

        /// <summary>
        /// objectMode value for an instance that carries out one ad-server exchange (the
        /// four-argument constructor).
        /// </summary>
        private const int OBJECT_MODE_CONNECTION = 1;

        /// <summary>
        /// connectionState stays at this value until signalConnection moves it, and checkConnection
        /// reports true only while it holds.
        /// </summary>
        private const int CONNECTION_STATE_PENDING = 0;

        private const int CONNECTION_STATE_OK = 1;

        private const int CONNECTION_STATE_FAILURE = 2;

        private const string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz._";

        /// <summary>
        /// paint parses this in its first call as 90 entries of three hex digits each and builds
        /// the full sineTable from them by symmetry.
        /// </summary>
        private const string sineData = "00002304706b08e0b20d60f911d1401631861a91cc1ef21223425627829a2bc2dd2ff3203403613813a13c13e03ff41e43d45b4794964b34d04ec50852453f55a57458e5a85c15d95f160962063764d66367868d6a16b56c86db6ed6ff71072073074074e75d76a77778479079b7a67b07ba7c37cb7d37da7e07e67ec7f07f47f87fb7fd7fe7ff";

        /// <summary>
        /// location values given to actM1; LOCATION_END makes it cancel registered timers, and
        /// LOCATION_NONE is what initAdvert passes.
        /// </summary>
        private const byte LOCATION_START = 0;

        private const byte LOCATION_END = 1;

        private const byte LOCATION_NONE = 2;

        /// <summary>
        /// Lifecycle states guarded by lifecycleLock. pauseAdvert moves ACTIVE to PAUSED,
        /// stopAdvert sets SHUTDOWN, and threadGlue sets DESTROYED and wakes waiters.
        /// </summary>
        private const byte STATE_PAUSED = 0;

        private const byte STATE_ACTIVE = 1;

        private const byte STATE_SHUTDOWN = 2;

        private const byte STATE_DESTROYED = 3;

        private const string RECORD_STORE_NAME = "rentador";

        private const string DEBUG_LOG_RECORD_STORE_NAME = "actDebugLog";

        /// <summary>
        /// parseBuffer rejects any advert buffer whose first byte differs from this. A response
        /// flag byte of this value also counts as success in runConnection.
        /// </summary>
        private const int ADVERT_VERSION = 0x2;

        /// <summary>
        /// Required first byte of a batch-info buffer. A response flag byte of this value is the
        /// only one that makes runConnection read a command payload.
        /// </summary>
        private const int BATCH_VERSION = 0;

        private const int SCREEN_INDEX_KEEP = -1;

        private const int SCREEN_INDEX_NONE = -2;

        /// <summary>
        /// globalBatchSelector values. JAR uses advert slots 0 to 4, RMS uses slots 5 to 9, and
        /// runConnection reports the slice that matches.
        /// </summary>
        private const int BATCH_SELECTOR_JAR = 0;

        private const int BATCH_SELECTOR_RMS = 1;

        /// <summary>
        /// First byte of a packed buffer in disassemble. This value means the rest is stored raw;
        /// any other value means run-length encoding.
        /// </summary>
        private const byte COMPRESSION_NONE = 0;

        /// <summary>
        /// Number of advert slots per batch; 5 is also the start offset of the RMS slice in the
        /// per-advert counter arrays.
        /// </summary>
        private const int LIMIT_ADVERTS = 5;

        /// <summary>
        /// Besides sizing each advert's event counter array, this 10 is the total number of advert
        /// slots (two batches of 5). It is also the divisor that turns tenths into whole seconds in
        /// rule checks.
        /// </summary>
        private const int LIMIT_EVENTS = 10;

        private const int LIMIT_SCREENS = 20;

        private const int LIMIT_PAGES = 40;

        /// <summary>
        /// Buffer kinds for parseBuffer. BUFFER_TYPE_ADVERT's value 1 is also the record id
        /// storeState writes the state to.
        /// </summary>
        private const int BUFFER_TYPE_STATE = 0;

        private const int BUFFER_TYPE_ADVERT = 1;

        private const int BUFFER_TYPE_BATCH_INFO = 2;

        private const int ELEMENT_TYPE_IMAGE = 0;

        private const int ELEMENT_TYPE_TEXT = 1;

        private const int ELEMENT_TYPE_INPUT = 2;

        private const int ELEMENT_FLAGS_ANTI_ALIAS = 0x1;

        private const int ELEMENT_TEXT_ALIGNMENT_LEFT = 0;

        private const int ELEMENT_TEXT_ALIGNMENT_RIGHT = 1;

        private const int ELEMENT_TEXT_ALIGNMENT_CENTER = 3;

        private const int ELEMENT_TEXT_ALIGNMENT_JUSTIFY = 4;

        private const int EFFECT_TYPE_MOVE = 0;

        private const int EFFECT_TYPE_WIPE = 1;

        private const int EFFECT_TYPE_SHOW = 2;

        private const int EFFECT_TYPE_HIDE = 3;

        private const int EFFECT_TYPE_FADE = 4;

        private const int EFFECT_TYPE_SCALE = 5;

        private const int EFFECT_TYPE_ROTATE = 6;

        private const int EFFECT_DIRECTION_BOTTOM = 0x1;

        private const int EFFECT_DIRECTION_LEFT = 0x2;

        private const int EFFECT_DIRECTION_RIGHT = 0x3;

        private const int ACTION_TYPE_ACTIVATE = 0;

        private const int ACTION_TYPE_BROWSE = 1;

        private const int ACTION_TYPE_EXIT = 2;

        private const int ACTION_TYPE_GOTO = 3;

        private const int ACTION_TYPE_HTTP = 4;

        private const int ACTION_TYPE_RUN = 5;

        private const int ACTION_TYPE_UPDATE = 6;

        private const int ACTION_TYPE_RESTART = 7;

        private const int ACTION_TYPE_PING = 8;

        private const int ACTION_FLAGS_IS_CLICK = 0x1;

        private const int RULE_VARIABLE_GLOBAL_COUNTER = 0x1;

        private const int RULE_VARIABLE_START_ADVERT_COUNTER = 0x2;

        private const int RULE_VARIABLE_END_ADVERT_COUNTER = 0x3;

        private const int RULE_VARIABLE_START_ADVERT_CLICK_COUNTER = 0x4;

        private const int RULE_VARIABLE_END_ADVERT_CLICK_COUNTER = 0x5;

        private const int RULE_VARIABLE_SCREEN_COUNTER = 0x6;

        private const int RULE_VARIABLE_SCREEN_TIME = 0x7;

        private const int RULE_VARIABLE_SELECTION_TIME = 0x8;

        private const int RULE_OPERATOR_EQUAL = 0;

        private const int RULE_OPERATOR_NOT_EQUAL = 1;

        private const int RULE_OPERATOR_LESS = 2;

        private const int RULE_OPERATOR_GREATER = 3;

        private const int RULE_OPERATOR_LESS_OR_EQUAL = 4;

        private const int RULE_OPERATOR_GREATER_OR_EQUAL = 5;

        private const int RULE_OPERATOR_DIVISIBLE = 6;

        private const int ID_ADVERT_ID = 0;

        private const int ID_BATCH_ID = 0x1;

        private const int ID_RANDOM_ID = 0x2;

        private const int ID_CUSTOM_ID = 0x3;

        private const int ID_DOWNLOAD_ID = 0x4;

        private const int ID_INSTANCE_ID = 0x5;

        private const int ID_JAR_ID = 0x6;

        private const int ID_APPLICATION_ID = 0x7;

        private const int ID_OWNER_ID = 0x8;

        /// <summary>
        /// Characters that subst copies unchanged when encoding. Its first 16 characters also serve
        /// as the hex digits for %XX escapes.
        /// </summary>
        private const string CHAR_LIST = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz-_.!~*'()\"";

        /// <summary>
        /// Guards paintMode and progress. paint holds it for its whole body, so setPaintMode waits
        /// for a paint in progress to finish.
        /// </summary>
        private static object paintLock = new object();

        /// <summary>
        /// Guards state and the record-store writes in batchTransfer; stopAdvert and waitAdvert
        /// wait on it for threadGlue's pulse.
        /// </summary>
        private static object lifecycleLock = new object();

        private static object callbackLock = new object();

        /// <summary>
        /// While true and the ad is not globally disabled, actM2 hides the host's current
        /// displayable by returning null; actM3 clears it once the host sets a real displayable.
        /// </summary>
        private static bool noDisplay = true;

        /// <summary>
        /// paint draws nothing while disabled, a centred progress bar in progress mode, and the ad
        /// screen in normal mode.
        /// </summary>
        private static int PAINT_MODE_DISABLED = 0;

        private static int PAINT_MODE_PROGRESS = 1;

        private static int PAINT_MODE_NORMAL = 2;

        /// <summary>
        /// Host threads registered through actM15; actM1 with LOCATION_END waits while the calling
        /// thread is still in this list.
        /// </summary>
        private static Vector threads = new Vector();

        /// <summary>
        /// Host timers registered through actM16; actM1 with LOCATION_END cancels all of them.
        /// </summary>
        private static Vector timers = new Vector();

        private const int COMMAND_BATCH_UPDATE = 0;

        private const int COMMAND_GET_VARIABLES = 1;

        private const int COMMAND_PING = 2;

        private const int RESULT_OK = 0;

        private const int RESULT_NO_DATA = 2;

        private const int CONNECTION_MODE_NONE = 0;

        private const int CONNECTION_MODE_HTTP = 1;

        private const int CONNECTION_MODE_STREAM = 2;

        /// <summary>
        /// While set and the ad is not globally disabled, actM14 reports every displayable as
        /// shown. actM1 sets it.
        /// </summary>
        public static bool actF2;

        public static byte[] advertData;

        /// <summary>
        /// Important: indicator that holds the current paint mode.
        /// </summary>
        private static int paintMode;

        /// <summary>
        /// The single drawing instance that the static code repaints through; cleanUp keeps it only
        /// when restart is set.
        /// </summary>
        private static Act myThis;

        private int objectMode;

        private int connectionCommand;

        private int connectionEndpoint;

        private int connectionMode;

        private bool connectionThrottle;

        private int connectionState;

        /// <summary>
        /// Absolute deadline in milliseconds while the timeout runs, 0 while it is paused;
        /// waitConnection reads it to drive the progress bar.
        /// </summary>
        private long connectionTimeout;

        private long connectionEnableTime;

        /// <summary>
        /// Budget still unspent, reduced by each enabled interval in enableConnectionTimeout,
        /// starting at CONNECTION_TIMEOUT.
        /// </summary>
        private long connectionRemainingTime;

        private static bool enableConnectionCallback;

        /// <summary>
        /// 450 fixed-point entries indexed by degrees (the code treats 2048 as 1.0). The 90 extra
        /// entries let paintRotate read cosine as sineTable[angle + 90] for angles up to 359.
        /// </summary>
        private static int[] sineTable;

        private static byte location;

        private static byte state;

        private static bool run_Renamed_Field;

        private static bool restart;

        private static bool restarted;

        private static bool wasShown;

        private static bool keyFlag;

        private static int keyAction;

        private static int displayWidth;

        private static int displayHeight;

        private static int initWidth;

        private static int initHeight;

        private static bool firstPaint;

        /// <summary>
        /// Milliseconds by which painting runs behind. paint adds any frame time over 200 ms, skips
        /// a frame while it exceeds 200, and anti-aliases only when it is 0.
        /// </summary>
        private static int skipTime;

        /// <summary>
        /// Progress bar fill width in pixels (0 to 100), set by waitConnection from the remaining
        /// connection time.
        /// </summary>
        private static int progress;

        private static int[][] fontCharacters;

        private static int[][] fontCharacterDisplacements;

        private static int[][] fontCharacterIncrements;

        private static int[][] fontCharacterOffsets;

        private static int[][] fontCharacterWidths;

        private static int[] fontHeight;

        private static int[] fontDataIndex;

        private static int[] actionType;

        private static int[] actionFlags;

        private static int[] actionEventId;

        private static int[] actionGotoTargetScreenIndex;

        private static int[] actionAnyNextStartScreenIndex;

        private static int[] actionAnyNextEndScreenIndex;

        private static string[] actionBrowseUrl;

        private static int[] actionHttpEndpoint;

        private static int[] actionAnySuccessActionIndex;

        private static int[] actionAnyFailureActionIndex;

        private static int[] effectType;

        private static int[] effectOffset;

        private static int[] effectOffsetStatic;

        private static int[] effectDuration;

        private static int[] effectAnyFrom;

        private static int[] effectMoveFromY;

        private static int[] effectAnyTo;

        private static int[] effectMoveToY;

        private static int[] effectAnyDirection;

        private static int[] effectAgain;

        private static int[] effectUntil;

        private static int[] effectAllowInteraction;

        private static int[] elementType;

        private static int[] elementX;

        private static int[] elementY;

        private static int[] elementWidth;

        private static int[] elementHeight;

        private static int[][] elementEffectIndexes;

        private static int[] elementActionIndex;

        private static int[] elementFlags;

        private static int[] elementImageDataIndex;

        private static string[] elementTextText;

        private static int[] elementTextAlignment;

        private static int[] elementTextFontIndex;

        private static int[] elementTextFontColor;

        private static int[] elementTextBackgroundColor;

        private static string[] elementInputVariableName;

        private static int[] elementInputFrameColor;

        private static int[] ruleVariable;

        private static int[] ruleOperator;

        private static int[] ruleValue;

        private static int[] ruleActionIndex;

        private static int[] screenColor;

        private static int[] screenBorderColor;

        private static int[][] screenElementIndexes;

        private static int[][] screenSelectableElementIndexes;

        private static int[][] screenRuleIndexes;

        private static int microAdVersion;

        private static int microAdWidth;

        private static int microAdHeight;

        private static int microAdInitialStartScreenIndex;

        private static int microAdInitialEndScreenIndex;

        private static bool forceQuit;

        private static string browserUrl;

        private static DataInputStream dataIn;

        private static DataOutputStream dataOut;

        private static ByteArrayOutputStream byteArrayOut;

        private static int screenId;

        /// <summary>
        /// Per-frame ARGB pixel buffers, parallel to elementIndexes; paint draws entry i for frame
        /// element i.
        /// </summary>
        private static int[][] frameBufferList;

        private static int offsetX;

        private static int offsetY;

        private static int selectedElementIndex;

        private static int[] selectableElementIndexes;

        private static int[] elementIndexes;

        private static bool[] elementVisible;

        private static int[] effectIndexes;

        /// <summary>
        /// Render arrays parallel to elementIndexes. The offset and size fields give a wipe
        /// rectangle, alpha is a percentage with 100 meaning opaque, scale is fixed point with 2048
        /// meaning unchanged size, and rotate is in degrees.
        /// </summary>
        private static int[] renderOffsetX;

        private static int[] renderOffsetY;

        private static int[] renderWidth;

        private static int[] renderHeight;

        private static int[] renderAlpha;

        private static int[] renderScale;

        private static int[] renderRotate;

        /// <summary>
        /// 256-entry table reused by paint to map each source alpha byte to the scaled alpha,
        /// already shifted into the top byte.
        /// </summary>
        private static int[] lookupTable;

        /// <summary>
        /// Decoded sub-buffers of the last container passed to disassemble; each call replaces the
        /// whole list.
        /// </summary>
        private static byte[][] bufferList;

        private static bool allowInteraction;

        private static int initAdvertFlags;

        private static bool globalDisable;

        private static int globalBatchSelector;

        private static int globalAdvertIndex;

        private static int globalCount;

        private static int globalBatchCount;

        /// <summary>
        /// Random id reported to the server; getId fills it from globalEntropy the first time it is
        /// asked while still 0, and it persists with the state.
        /// </summary>
        private static long globalRandomId;

        /// <summary>
        /// Running product mixed with hash codes and clock values in paint and staticRun; it seeds
        /// globalRandomId.
        /// </summary>
        private static long globalEntropy;

        private static long globalStartTime;

        private static long globalFirstStartTime;

        private static int globalTotalPlayDuration;

        private static int globalLastPlayDuration;

        private static int globalNumberOfSamples;

        private static int globalRecordStoreSize;

        /// <summary>
        /// Size of the batch area in 1000-byte records; batchTransfer rejects downloads larger than
        /// this many kilobytes.
        /// </summary>
        private static short globalRecordStorePages;

        private static bool globalDisableBackup;

        private static byte batchVersion;

        private static long batchTimeLimit;

        private static int batchCountLimit;

        private static int batchModulo;

        private static int batchOffset;

        private static long batchId;

        private static int batchNumberOfAdverts;

        /// <summary>
        /// Per-advert state arrays with 10 slots. Slots 0 to 4 belong to the JAR batch and 5 to 9
        /// to the RMS batch. They are stored and restored in this order by storeState and
        /// parseBuffer.
        /// </summary>
        private static int[] advertNextStartScreenIndex;

        private static int[] advertNextEndScreenIndex;

        private static int[] advertStartCount;

        private static int[] advertEndCount;

        private static int[] advertStartClickCount;

        private static int[] advertEndClickCount;

        private static int[][] advertEventCounts;

        private static int[][] advertScreenCounts;

        private static long advertId;

        private static long[] advertIdList;

        private static bool resetAdvertState;

        /// <summary>
        /// Variables set by input elements and by the server's get-variables reply; subst looks up
        /// unknown ~name~ segments here.
        /// </summary>
        private static Hashtable variableTable;

        /// <summary>
        /// Scratch state for the element paint passes; paintWipe, paintScale, paintRotate and
        /// paintAntiAlias each replace paintBuffer and may change paintWidth and paintHeight.
        /// </summary>
        private static int paintIndex;

        private static int paintWidth;

        private static int paintHeight;

        private static int[] paintBuffer;

        /// <summary>
        /// subst reads its input from this field instead of a parameter and clears it afterwards.
        /// </summary>
        private static string substInput;

        private static javaNet.lang.StringBuffer substBuffer;

        private static int substInputLength;

        private static bool substVariable;

        private static int currentElementIndex;

        private static int currentElementTextFontIndex;

        private static int currentElementWidth;

        private static int[] currentFontCharacters;

        private static int[] currentFontCharacterDisplacements;

        private static int[] currentFontCharacterIncrements;

        private static int[] currentFontCharacterOffsets;

        private static int[] currentFontCharacterWidths;

        private static int currentFontHeight;

        private static Image currentFontImage;

        private static int textLength;

        private static int[] characterIndexes;

        private static int[] characterX;

        private static int[] characterY;

        private static char[][] characterData;

        private static int actionIndex;

        private static bool isActionTypeGoto;

        private static int ruleIndex;

        /// <summary>
        /// Operands of the last checkRuleCondition call, left in static fields.
        /// </summary>
        private static int leftHandSide;

        private static int rightHandSide;

        /// <summary>
        /// Frame start time truncated to int, reused in staticRun to hold the elapsed frame time.
        /// </summary>
        private static int millis;

        private static TextBox textBox;

        /// <summary>
        /// tenths drives the screen-time rule and gates painting in staticRun. selectionTenths
        /// counts frames since the last key press while selection is allowed.
        /// </summary>
        private static int tenths;

        private static int selectionTenths;

        private static bool firstCalculatedFrame;

        /// <summary>
        /// Drawing instance: records the canvas size seen at construction so fullScreen can tell
        /// whether a larger size is already known.
        /// </summary>
        public Act()
            : base()
        {
            initWidth = getWidth();
            initHeight = getHeight();
            objectMode = OBJECT_MODE_PLAYER;
            fullScreen();
        }

        /// <summary>
        /// Connection instance: stores the request parameters and starts pending with the full
        /// timeout budget and the timeout paused (deadline 0).
        /// </summary>
        public Act(int command, int endpoint, int mode, bool throttle)
            : base()
        {
            objectMode = OBJECT_MODE_CONNECTION;
            connectionCommand = command;
            connectionEndpoint = endpoint;
            connectionMode = mode;
            connectionThrottle = throttle;
            connectionState = CONNECTION_STATE_PENDING;
            connectionTimeout = 0;
            connectionEnableTime = 0;
            connectionRemainingTime = CONNECTION_TIMEOUT;
        }

        // args: MIDlet, midlet, byte, location
        public static Act actM1(MIDlet midlet, byte location) {
            actF2 = true;
            enableConnectionCallback = true;
            skipTime = 0;
            Act.location = location;
            advertData = null;
            state = STATE_DESTROYED;
            paintMode = PAINT_MODE_DISABLED;
            initAdvertFlags = 0x0;
            displayWidth = -1;
            displayHeight = -1;
            firstPaint = true;
            wasShown = false;
            myThis = new Act();
            myThis.fullScreen();
            if (location == LOCATION_END) {
                for (int timerIndex = 0; timerIndex < timers.size(); timerIndex++) {
                    Timer timer = (Timer) timers.elementAt(timerIndex);
                    timer.cancel();
                }
                while (threads.contains(SupportClass.ThreadClass.Current())) {
                    sleep(1000, false);
                }
            } else {
                noDisplay = true;
                threads = new Vector();
                timers = new Vector();
            }
            return myThis;
        }

        // args: Display, display
        public static Displayable actM2(Display display) {
            // Returns null instead of the host's current displayable until the host has set one
            // through actM3, unless the ad is globally disabled.
            if (noDisplay && !globalDisable) {
                return null;
            }
            return display.getCurrent();
        }

        // args: Display, display, Displayable, displayable
        public static void actM3(Display display, Displayable displayable) {
            // A null displayable is dropped unless the ad is disabled; any real one clears
            // noDisplay before the display is switched.
            if (!globalDisable) {
                if (displayable == null) {
                    return;
                }
                noDisplay = false;
            }
            display.setCurrent(displayable);
        }

        // args: String, name
        public static javax.microedition.io.Connection actM4(string name) {
            // actM4 to actM10 wrap the Connector calls and call connectionCallback with the name
            // only after the open returns, so an open that throws skips the callback.
            javax.microedition.io.Connection connection = javax.microedition.io.Connector.open(name);
            connectionCallback(name);
            return connection;
        }

        // args: String, name, int, mode
        public static javax.microedition.io.Connection actM5(string name, int mode) {
            javax.microedition.io.Connection connection = javax.microedition.io.Connector.open(name, mode);
            connectionCallback(name);
            return connection;
        }

        // args: String, name, int, mode, bool, timeouts
        public static javax.microedition.io.Connection actM6(string name, int mode, bool timeouts) {
            javax.microedition.io.Connection connection = javax.microedition.io.Connector.open(name, mode, timeouts);
            connectionCallback(name);
            return connection;
        }

        // args: String, name
        public static DataInputStream actM7(string name) {
            DataInputStream dataInputStream = javax.microedition.io.Connector.openDataInputStream(name);
            connectionCallback(name);
            return dataInputStream;
        }

        // args: String, name
        public static DataOutputStream actM8(string name) {
            DataOutputStream dataOutputStream = javax.microedition.io.Connector.openDataOutputStream(name);
            connectionCallback(name);
            return dataOutputStream;
        }

        // args: String, name
        public static InputStream actM9(string name) {
            InputStream inputStream = javax.microedition.io.Connector.openInputStream(name);
            connectionCallback(name);
            return inputStream;
        }

        // args: String, name
        public static OutputStream actM10(string name) {
            OutputStream outputStream = javax.microedition.io.Connector.openOutputStream(name);
            connectionCallback(name);
            return outputStream;
        }

        // args: Displayable, displayable, Command, command
        public static void actM11(Displayable displayable, Command command) {
            displayable.addCommand(command);
        }

        // args: Displayable, displayable, Command, command
        public static void actM12(Displayable displayable, Command command) {
            displayable.removeCommand(command);
        }

        // args: Displayable, displayable, CommandListener, commandListener
        public static void actM13(Displayable displayable, CommandListener commandListener) {
            displayable.setCommandListener(commandListener);
        }

        // args: Displayable, displayable
        public static bool actM14(Displayable displayable) {
            // While actF2 is set the host sees every displayable as shown; once the ad is globally
            // disabled the real isShown result passes through.
            if (actF2 && !globalDisable) {
                return true;
            }
            return displayable.isShown();
        }

        // args: SupportClass.ThreadClass, thread
        public static void actM15(SupportClass.ThreadClass thread) {
            // Registration lets actM1 at LOCATION_END find host threads and timers after the ad
            // ends.
            threads.addElement(thread);
        }

        // args: Timer, timer
        public static void actM16(Timer timer) {
            timers.addElement(timer);
        }

        // args: String, url
        public static bool actM17(String url) {
            string urlSpec = null;

            if (urlSpec != null) {
                int urlIndex = 0;
                int specIndex = 0;
                bool success = false;
                byte[] numHexData = null;
                ByteArrayOutputStream byteArrayOut = null;
                DataOutputStream dataOut = null;
                Vector strListData = new Vector();

                try {
                    byteArrayOut = new ByteArrayOutputStream();
                    dataOut = new DataOutputStream(byteArrayOut);

                    while (true) {
                        int next = urlSpec.IndexOf('[', specIndex);
                        if (next < 0) { // no more conversion groups
                            success = urlSpec.Substring(specIndex).Equals(url.Substring(urlIndex));
                            break;
                        }

                        if (!url.Substring(urlIndex).StartsWith(urlSpec.Substring(specIndex, next - specIndex))) {
                            break;
                        }
                        urlIndex += (next - specIndex);
                        specIndex = (next + 3);
                        next = url.IndexOf('&', urlIndex);
                        string substring = (next < 0 ? url.Substring(urlIndex) : url.Substring(urlIndex, next - urlIndex));
                        char kind = urlSpec[specIndex - 2];

                        switch (kind) {
                            case 'x': // hex number
                                next = substring.Length;
                                if (next % 2 != 0) {
                                    substring = "0" + substring;
                                    next++;
                                }
                                dataOut.writeByte(next / 2);
                                for (int hexIndex = 0; hexIndex < next; hexIndex += 2) {
                                    dataOut.writeByte(javaNet.lang.Integer.parseInt(substring.Substring(hexIndex, hexIndex + 2 - hexIndex), 16));
                                }
                                break;
                            default:
                                dataOut.writeByte(substring.Length);
                                strListData.addElement(substring);
                                break;
                        }
                        urlIndex += substring.Length;
                    }

                    numHexData = byteArrayOut.toByteArray();
                } catch (System.Exception) {
                } finally {
                    if (dataOut != null) {
                        try {
                            dataOut.close();
                        } catch (System.Exception) {
                        }
                    }
                    dataOut = null;
                    byteArrayOut = null;
                }
                if (success) {
                    javaNet.lang.StringBuffer strData = new javaNet.lang.StringBuffer();
                    int bits = 0;
                    int bitCount = 0;

                    for (int i = 0; i < numHexData.Length; i++) {
                        bits |= ((int) numHexData[i] & 255);
                        bitCount += 8;

                        while (bitCount >= 6) {
                            strData.append(ALPHABET[bits & 63]);
                            bits >>= 6;
                            bitCount -= 6;
                        }
                    }

                    if (bitCount > 0) {
                        strData.append(ALPHABET[bits & 63]);
                    }

                    for (int i = 0; i < strListData.size(); i++) {
                        strData.append(strListData.elementAt(i));
                    }

                    strListData = null;
                }
            }

            return false;
        }

        // args: InputStream, in, string, mimeType
        public static Player actM1(InputStream input, string mimeType) {
            return Manager.createPlayer(input, mimeType);
        }

        // args: String, locator
        public static Player actM2(string locator) {
            return Manager.createPlayer(locator);
        }

        // args: Player, player
        public static void actM3(Player player) {
            player.close();
        }

        /// <summary>
        /// Enters full-screen mode only while no known display dimension exceeds the size measured
        /// at construction. For example, with initWidth 176 and displayWidth already 240, it
        /// returns at once.
        /// </summary>
        private void fullScreen()
        {
            if (displayWidth > initWidth || displayHeight > initHeight) {
                return;
            }
            setFullScreenMode(true);
            updateDisplaySize();
        }

        private void updateDisplaySize()
        {
            updateDisplaySize(getWidth(), getHeight());
        }

        /// <summary>
        /// Keeps the largest width and height ever reported, so a smaller size from a later
        /// notification never shrinks the drawing area. In slave mode the size set by initAdvert is
        /// left alone.
        /// </summary>
        private void updateDisplaySize(int width, int height)
        {
            if ((initAdvertFlags & INIT_ADVERT_FLAGS_SLAVE_MODE) != 0) {
                return;
            }
            if (width > displayWidth) {
                displayWidth = width;
            }
            if (height > displayHeight) {
                displayHeight = height;
            }
        }
        
        public override void showNotify()
        {
            fullScreen();
        }

        public override void sizeChanged(int width, int height)
        {
            updateDisplaySize(width, height);
        }

        public override void keyPressed(int code)
        {
            // Only the latest game action is kept; staticRun consumes it and clears keyFlag on its
            // next frame.
            keyAction = getGameAction(code);
            keyFlag = true;
        }

        private static void sleep(int ms, bool lifecycle)
        {
        }

        /// <summary>
        /// Swaps the paint mode under paintLock and returns the previous mode. Because paint holds
        /// the same lock, this blocks until a paint in progress ends.
        /// </summary>
        private int setPaintMode(int paintMode)
        {
            int old;
            lock (paintLock) {
                old = Act.paintMode;
                Act.paintMode = paintMode;
            }
            return old;
        }

        private void setProgress(int progress)
        {
            lock (paintLock) {
                Act.progress = progress;
            }
        }

        /// <summary>
        /// Keeps only the sizeX by sizeY rectangle at (offsetX, offsetY) and leaves every other
        /// pixel 0, which is fully transparent when drawn with alpha. For example, with paintWidth
        /// 10 and a 4-wide rectangle at x 3, each row copies indexes 3 to 6 and then jumps by 6 to
        /// the next row.
        /// </summary>
        private static void paintWipe(int offsetX, int offsetY, int sizeX, int sizeY)
        {
            int[] oldPaintBuffer = paintBuffer;
            int[] newPaintBuffer = new int[oldPaintBuffer.Length];
            int index = offsetX + offsetY * paintWidth;
            int diff = paintWidth - sizeX;

            for (int j = 0; j < sizeY; j++) {
                for (int i = 0; i < sizeX; i++) {
                    newPaintBuffer[index] = oldPaintBuffer[index];
                    index++;
                }
                index += diff;
            }

            paintBuffer = newPaintBuffer;
        }

        /// <summary>
        /// Nearest-neighbour resample with value as fixed point, where 2048 means unchanged. The
        /// new size is old * 2048 / value, so 4096 halves 40 pixels to 20 and 1024 doubles them to
        /// 80. One spare row of newWidth is allocated beyond the pixels.
        /// </summary>
        private static void paintScale(int value)
        {
	
            int newWidth = paintWidth * 2048 / value;
            int newHeight = paintHeight * 2048 / value;
            int[] oldPaintBuffer = paintBuffer;
            int[] newPaintBuffer = new int[newHeight*newWidth + newWidth];
            int positionY = 0;
            int index = 0;

            for (int j = 0; j < newHeight; j++) {
                // Start of the source row in fixed point: the integer source row times paintWidth,
                // scaled back up by 2048.
                int positionX = positionY / 2048 * paintWidth * 2048;
                for (int i = 0; i < newWidth; i++) {
                    newPaintBuffer[index] = oldPaintBuffer[positionX / 2048];
                    index++;
                    positionX += value;
                }
                positionY += value;
            }

            paintBuffer = newPaintBuffer;
            paintWidth = newWidth;
            paintHeight = newHeight;
        }

        /// <summary>
        /// Rotates the buffer by value degrees around its centre into a bounding box large enough
        /// for the rotated corners. For each destination pixel it samples the source with the
        /// inverse rotation and leaves pixels that fall outside the source transparent.
        /// </summary>
        private static void paintRotate(int value)
        {
            int cos = sineTable[value + 90];
            int sin = sineTable[value];
            int halfWidth = paintWidth / 2;
            int halfHeight = paintHeight / 2;
            int minX = 999999;
            int maxX = -999999;
            int minY = 999999;
            int maxY = -999999;
            int originX = 0;
            int originY = 0;

            // The switch walks the four corners by reusing originX and originY: i 0 gives (0,0), i
            // 1 gives (w,0), i 2 gives (w,h) because originX stays w, and i 3 gives (0,h).
            for (int i = 0; i < 4; i++) {
                switch (i) {
                    case 1:
                        originX = paintWidth;
                        break;
                    case 2:
                        originY = paintHeight;
                        break;
                    default:
                        originX = 0;
                        break;
                }
                int rotateX = (originX - halfWidth) * cos - (originY - halfHeight) * sin + halfWidth * 2048;
                int rotateY = (originY - halfHeight) * cos + (originX - halfWidth) * sin + halfHeight * 2048;
                
                if (rotateX > maxX) {
                    maxX = rotateX;
                }
                if (rotateX < minX) {
                    minX = rotateX;
                }
                if (rotateY > maxY) {
                    maxY = rotateY;
                }
                if (rotateY < minY) {
                    minY = rotateY;
                }
            }

            // Bounding box in whole pixels plus an 8-pixel margin, so rounding at the edges never
            // clips the rotated image.
            int newWidth = (maxX - minX) / 2048 + 8;
            int newHeight = (maxY - minY) / 2048 + 8;
            
            int deltaWidth = newWidth / 2;
            int deltaHeight = newHeight / 2;
            int[] oldPaintBuffer = paintBuffer;
            int[] newPaintBuffer = new int[newHeight * newWidth + newWidth];
            int index = 0;

            for (int j = 0; j < newHeight; j++) {

                // Source position, in fixed point, of the destination row's left pixel under the
                // inverse rotation about both centres.
                int positionX = (-deltaWidth) * cos + (j - deltaHeight) * sin + halfWidth * 2048;
                int positionY = (j - deltaHeight) * cos - (-deltaWidth) * sin + halfHeight * 2048;

                for (int i = 0; i < newWidth; i++) {
                    // Adding 1024, half of 2048, rounds to the nearest source pixel instead of
                    // truncating.
                    int x = (positionX + 1024) / 2048;
                    int y = (positionY + 1024) / 2048;

                    if ((x >= 0) && (x < paintWidth) && (y >= 0) && (y < paintHeight)) {
                        newPaintBuffer[index] = oldPaintBuffer[y * paintWidth + x];
                    }

                    index++;
                    // Moving one destination pixel right steps the source position by (cos, -sin),
                    // so the inner loop needs no multiplication.
                    positionX += cos;
                    positionY -= sin;
                }
            }

            paintBuffer = newPaintBuffer;
            paintWidth = newWidth;
            paintHeight = newHeight;
        }

        /// <summary>
        /// Halves the buffer in each direction by averaging 2x2 blocks. paint uses it after
        /// rendering at double size. Each pixel is shifted right once and masked with 0x7F7F7F7F,
        /// which halves all four channels without borrow between bytes (0xFF804020 becomes
        /// 0x7F402010), so adding two halves averages them. In the top pair and the final combine,
        /// a value whose alpha is 0 after halving takes its partner's value, so transparent pixels
        /// do not pull colours toward black.
        /// </summary>
        private static void paintAntiAlias()
        {
            int newWidth = paintWidth / 2;
            int newHeight = paintHeight / 2;
            int[] oldPaintBuffer = paintBuffer;
            int[] newPaintBuffer = new int[newHeight * newWidth + newWidth];
            int offsetY = paintWidth;
            int index = 0;

            for (int j = 0; j < newHeight; j++) {
                int offsetX = j * 2 * offsetY;
                for (int i = 0; i < newWidth; i++) {
                    int r1, r2, r;
                    r1 = (oldPaintBuffer[offsetX] >> 1) & 0x7F7F7F7F;
                    r2 = (oldPaintBuffer[offsetX + 1] >> 1) & 0x7F7F7F7F;
                    if (r1 < 0x1000000) {
                        r1 = r2;
                    }
                    if (r2 < 0x1000000) {
                        r2 = r1;
                    }
                    r = r1 + r2;

                    r1 = (oldPaintBuffer[offsetX + offsetY] >> 1) & 0x7F7F7F7F;
                    r2 = (oldPaintBuffer[offsetX + offsetY + 1] >> 1) & 0x7F7F7F7F;
                    if (r1 < 0x1000000) {
                        r2 = r1;
                    }
                    if (r2 < 0x1000000) {
                        r1 = r2;
                    }
                    r1 = r1 + r2;

                    r = (r >> 1) & 0x7F7F7F7F;
                    r1 = (r1 >> 1) & 0x7F7F7F7F;
                    if (r < 0x1000000) {
                        r = r1;
                    }
                    if (r1 < 0x1000000) {
                        r1 = r;
                    }
                    r = r + r1;
                    if ((r < 0) && (r >= 4026531840L)) {
                        r |= unchecked((int) 4278190080);
                    }

                    newPaintBuffer[index] = r;
                    index++;
                    offsetX += 2;
                }
            }

            paintBuffer = newPaintBuffer;
            paintWidth = newWidth;
            paintHeight = newHeight;
        }

        /// <summary>
        /// Draws the current state under paintLock. The first call builds the sine and alpha
        /// tables. Progress mode draws a bar. Normal mode fills the screen colour and then, for
        /// each visible frame element in order, copies its pixel buffer through wipe, scale,
        /// rotate, anti-alias and alpha steps before clipping and drawing it. Any exception
        /// disables the ad globally and stops the run loop.
        /// </summary>
        public override void paint(Graphics graphics)
        {
            lock (paintLock) {
                try {
                    globalEntropy *= new object().GetHashCode() * javaNet.lang.System.currentTimeMillis() | 1L;
                    if (firstPaint) {
                        sineTable = new int[450];
	
                        for (int i = 0; i < 90; i++) {
                            // Each entry is the three hex digits at i * 3. The four stores mirror
                            // the first quadrant into the other three, and indexes 360 to 449
                            // repeat 0 to 89 for cosine lookups.
                            int value = System.Convert.ToInt32(sineData.Substring(i * 3, i * 3 + 3 - i * 3), 16);
	
                            sineTable[i] = value;
                            sineTable[360 + i] = value;
                            sineTable[179 - i] = value;
                            sineTable[180 + i] = -value;
                            sineTable[359 - i] = -value;
                        }

                        lookupTable = new int[256];
                        fullScreen();
                        firstPaint = false;
                    }
                    updateDisplaySize();
                    // Nothing is drawn while painting is disabled, for example during
                    // calculateFrame, or once the run has stopped.
                    if (paintMode == PAINT_MODE_DISABLED || !run_Renamed_Field) {
                        return;
                    }
                    graphics.setClip(0, 0, displayWidth, displayHeight);
                    if (paintMode == PAINT_MODE_PROGRESS) {
                        graphics.setColor(0xFFFFFF);
                        graphics.fillRect(0, 0, displayWidth, displayHeight);
                        // The 103 by 9 frame is centred; the fill starts 2 pixels inside and is
                        // progress pixels wide, so progress 100 fills up to the inner edge.
                        int offsetX = (displayWidth - 103) / 2;
                        int offsetY = (displayHeight - 9) / 2;
                        graphics.setColor(0x000000);
                        graphics.drawRect(offsetX, offsetY, 103, 9);
                        graphics.fillRect(offsetX + 2, offsetY + 2, progress, 6);
                        return;
                    }
                    // While painting runs behind by more than one 200 ms frame, whole frames are
                    // dropped. For example, skipTime 500 drops two paints (500, then 300) before
                    // drawing again at 100.
                    if (skipTime > 200) {
                        skipTime -= 200;
                        return;
                    }
                    graphics.setColor(screenColor[screenId]);
                    graphics.fillRect(0, 0, displayWidth, displayHeight);
                    long currentTime = javaNet.lang.System.currentTimeMillis();
	
                    // get elements for the frame in order
                    for (int i = 0; i < elementIndexes.Length; i++) {
                        if (!elementVisible[i]) {
                            continue;
                        }
                        int elementIndex = elementIndexes[i];
                        // Anti-aliasing doubles the work, so it applies only when painting is not
                        // behind and the element has the anti-alias flag.
                        bool antiAlias = (skipTime == 0);

                        if ((elementFlags[elementIndex] & ELEMENT_FLAGS_ANTI_ALIAS) == 0) {
                            antiAlias = false;
                        }
                        paintIndex = i;
                        paintWidth = elementWidth[elementIndex];
                        paintHeight = elementHeight[elementIndex];
                        paintBuffer = frameBufferList[i];

                        int rox = renderOffsetX[i];
                        int roy = renderOffsetY[i];
                        int rw = renderWidth[i];
                        int rh = renderHeight[i];

                        // A render rectangle other than the full element at (0,0) means a wipe is
                        // in progress and only that part is shown.
                        if (rox != 0 || roy != 0 || rw != paintWidth || rh != paintHeight) {
                            paintWipe(rox, roy, rw, rh);
                        }

                        // With anti-aliasing, the scale value is halved so the element is rendered
                        // at double size and paintAntiAlias halves it back. Unscaled 2048 becomes
                        // 1024, which doubles 40 pixels to 80 before the averaging step returns
                        // 40.
                        int value = renderScale[i];

                        if (antiAlias) {
                            value /= 2;
                        }
                        int oldWidth = paintWidth;
                        int oldHeight = paintHeight;

                        if (value != 2048) {
                            paintScale(value);
                        }

                        value = renderRotate[i] % 360;

                        if (value != 0) {
                            paintRotate(value);
                        }

                        if (antiAlias) {
                            paintAntiAlias();
                        }

                        // Alpha below 100 percent rebuilds the lookup table and copies the buffer
                        // with each pixel's alpha byte scaled. At 50, alpha 255 becomes 127 while
                        // the RGB bits stay unchanged.
                        value = renderAlpha[i];

                        if (value != 100) {
                            int[] lookupTable = Act.lookupTable;
                            int j = 0;

                            while (j < 256) {
                                lookupTable[j] = (value * j / 100) << 24;
                                j++;
                            }

                            int[] buffer = paintBuffer;
                            j = buffer.Length;
                            int[] newBuffer = new int[j];
                            while (--j >= 0) {
                                value = buffer[j];
                                newBuffer[j] = lookupTable[(value >> 24) & 0xFF] | (value & 0xFFFFFF);
                            }

                            paintBuffer = newBuffer;
                            buffer = null;
                        }

                        // Scaling and rotation change the buffer size, so the result is centred on
                        // the element's original box. An element 40 wide scaled to 80 moves 20
                        // pixels left.
                        int offsetX = elementX[elementIndex] + (oldWidth - paintWidth) / 2;
                        int offsetY = elementY[elementIndex] + (oldHeight - paintHeight) / 2;

                        // scanlength keeps the full row width of the buffer, while paintWidth and
                        // paintHeight shrink to the part that is drawn.
                        int scanlength = paintWidth;
                        int offset = 0;

                        // Left and top clip at the wipe origin, or at 0 without a wipe. Cutting
                        // value pixels from the left moves the start offset right by value.
                        // Cutting rows from the top moves it by whole rows of scanlength.
                        int limit = rox > 0 ? rox : 0;
                        value = limit - offsetX;
                        if (value > 0) {
                            paintWidth -= value;
                            offset += value;
                            offsetX = limit;
                        }
                        if (paintWidth > 0) {
                            // The right clip edge is the ad's width past the wipe origin during a
                            // wipe, otherwise the display width.
                            limit = rox > 0 ? microAdWidth + rox : displayWidth;

                            value = offsetX + paintWidth - limit;

                            if (value > 0) {
                                paintWidth -= value;
                            }
                        }

                        limit = roy > 0 ? roy : 0;
                        value = limit - offsetY;
                        if (value > 0) {
                            paintHeight -= value;
                            offset += value * scanlength;
                            offsetY = limit;
                        }
                        if (paintHeight > 0) {
                            limit = roy > 0 ? microAdHeight + roy : displayHeight;

                            value = offsetY + paintHeight - limit;

                            if (value > 0) {
                                paintHeight -= value;
                            }
                        }

                        if (paintWidth > 0 && paintHeight > 0) {
                            value = elementTextBackgroundColor[elementIndex];

                            // A negative background colour means none; otherwise the clipped box
                            // is filled before the pixels are drawn with alpha.
                            if (value >= 0) {
                                graphics.setColor(value);
                                graphics.fillRect(offsetX, offsetY, paintWidth, paintHeight);
                            }

                            graphics.drawRGB(paintBuffer, offset, scanlength, offsetX, offsetY, paintWidth, paintHeight,
                                    true);
                        }
                        paintBuffer = null;

                        int value2 = -1;

                        // The selected element gets the screen's border colour while interaction
                        // is allowed; other elements use their input frame colour. A negative
                        // colour draws no frame.
                        if (allowInteraction && (elementIndex == selectableElementIndexes[selectedElementIndex])) {
                            value2 = screenBorderColor[screenId];
                        } else {
                            value2 = elementInputFrameColor[elementIndex];
                        }

                        if (value2 >= 0) {
                            graphics.setColor(value2);
                            // The frame sits 2 pixels outside the clipped image and is 3 pixels
                            // larger, which leaves a 1-pixel gap on each side.
                            graphics.drawRect(offsetX - 2, offsetY - 2, paintWidth + 3,
                                    paintHeight + 3);
                        }
                    }

                    // Time beyond 200 ms per paint is added to skipTime, so a 350 ms paint adds
                    // 150.
                    long lapsedTime = javaNet.lang.System.currentTimeMillis() - currentTime;

                    if (lapsedTime > 200) {
                        skipTime += (int)(lapsedTime - 200);
                    }
                } catch (System.Exception) {
                    paintBuffer = null;
                    globalDisable = true;
                    run_Renamed_Field = false;
                }
            }
        }

        /// <summary>
        /// Writes a 16-bit count and then the elements from last to first, each as 1, 2 or 4 bytes
        /// by size. A negative length means the whole array. Offset selects a slice, so offset 5
        /// with length 5 writes elements 9 down to 5. Values are cut to the field width.
        /// </summary>
        private static void serializeNumberArray(DataOutputStream dataOut, int[] array, int size, int offset, int length)
        {
            if (length < 0) {
                length = array.Length;
            }

            dataOut.writeShort(length);

            if (size == 1) {
                while (--length >= 0) {
                    dataOut.writeByte(array[offset + length]);
                }
            } else if (size == 2) {
                while (--length >= 0) {
                    dataOut.writeShort(array[offset + length]);
                }
            } else {
                while (--length >= 0) {
                    dataOut.writeInt(array[offset + length]);
                }
            }
        }

        /// <summary>
        /// Writes the count of inner arrays, then each inner array from the last to the first, each
        /// with its own count.
        /// </summary>
        private static void serializeNumberArrayArray(DataOutputStream dataOut, int[][] array, int size, int offset,
            int length)
        {
            if (length < 0) {
                length = array.Length;
            }

            dataOut.writeShort(length);
            while (--length >= 0) {
                int[] array2 = array[offset + length];
                serializeNumberArray(dataOut, array2, size, 0, array2.Length);
            }
        }

        /// <summary>
        /// Reads what serializeNumberArray writes. Filling from the end restores the original
        /// order, because the first value read is the last element. A negative count is rejected.
        /// readByte and readShort sign-extend, so 1-byte fields hold -128 to 127 and 2-byte fields
        /// -32768 to 32767.
        /// </summary>
        private static int[] deserializeNumberArray(int size)
        {
            int length = dataIn.readShort();
            if (length < 0) {
                throw new System.IO.IOException();
            }
            int[] array = new int[length];

            while (--length >= 0) {
                switch (size) {
                    case 2:
                        array[length] = dataIn.readShort();
                        break;
                    case 1:
                        array[length] = dataIn.readByte();
                        break;
                    default:
                        array[length] = dataIn.readInt();
                        break;
                }
            }

            return array;
        }

        /// <summary>
        /// Inner arrays are read into the highest index first, mirroring the reverse order in which
        /// serializeNumberArrayArray writes them.
        /// </summary>
        private static int[][] deserializeNumberArrayArray(int size)
        {
            int length = dataIn.readShort();
            if (length < 0) {
                throw new System.IO.IOException();
            }
            int[][] array = new int[length][];

            while (--length >= 0) {
                array[length] = deserializeNumberArray(size);
            }

            return array;
        }

        /// <summary>
        /// Strings come back in the same reversed layout, each in the stream's UTF format with a
        /// 16-bit length prefix.
        /// </summary>
        private static string[] deserializeStringArray()
        {
            int length = dataIn.readShort();
            if (length < 0) {
                throw new System.IO.IOException();
            }
            string[] array = new string[length];

            while (--length >= 0) {
                array[length] = dataIn.readUTF();
            }

            return array;
        }

        /// <summary>
        /// Returns the decimal string of the id selected by idId. The random id is fixed from
        /// globalEntropy the first time it is asked while still 0. Ids with no value here yield an
        /// empty string, never null.
        /// </summary>
        private static string getId(int idId)
        {
            string retVal = null;

            switch (idId) {
                case ID_ADVERT_ID:
                    retVal = javaNet.lang.Long.ToString(advertId);
                    break;
                case ID_BATCH_ID:
                    retVal = javaNet.lang.Long.ToString(batchId);
                    break;
                case ID_RANDOM_ID:
                    if (globalRandomId == 0) {
                        globalRandomId = globalEntropy;
                    }
                    retVal = javaNet.lang.Long.ToString(globalRandomId);
                    break;
                case ID_CUSTOM_ID:
                    break;
                case ID_DOWNLOAD_ID:
                case ID_INSTANCE_ID:
                    break;
                case ID_JAR_ID:
                case ID_APPLICATION_ID:
                case ID_OWNER_ID:
                    break;
            }

            if (retVal == null) {
                return "";
            }

            return retVal;
        }

        /// <summary>
        /// Expands the text in substInput by splitting it at every '~' and alternating between
        /// literal and variable segments, starting with a literal. "a~sys:batchId~b" gives "a", the
        /// batch id, then "b". Names with "jad:" or missing from variableTable become
        /// "(undefined)". When encode is set, variable text outside CHAR_LIST is written as %XX
        /// from the low byte, so a space becomes "%20".
        /// </summary>
        private static string subst(bool encode)
        {
            substInputLength = substInput.Length;
            substVariable = false;
            substBuffer = new javaNet.lang.StringBuffer();

            int pos = 0;
            int nextPos = 0;
            
            while (pos < substInputLength) {
                nextPos = substInput.IndexOf('~', pos);
                if (nextPos < 0) {
                    nextPos = substInputLength;
                }

                // Empty segments add nothing but still flip the mode below, so "a~~b" yields "ab".
                if (nextPos > pos) {
                    string part = substInput.Substring(pos, nextPos - pos);

                    if (substVariable) {
                        if (part.StartsWith("jad:")) {
                            part = null;
                        } else if (part.Equals("sys:advertId")) {
                            part = getId(ID_ADVERT_ID);
                        } else if (part.Equals("sys:batchId")) {
                            part = getId(ID_BATCH_ID);
                        } else if (part.Equals("sys:randomId")) {
                            part = getId(ID_RANDOM_ID);
                        } else if (part.Equals("sys:customId")) {
                            part = getId(ID_CUSTOM_ID);
                        } else if (part.Equals("sys:downloadId")) {
                            part = getId(ID_DOWNLOAD_ID);
                        } else if (part.Equals("sys:instanceId")) {
                            part = getId(ID_INSTANCE_ID);
                        } else if (part.Equals("sys:jarId")) {
                            part = getId(ID_JAR_ID);
                        } else if (part.Equals("sys:applicationId")) {
                            part = getId(ID_APPLICATION_ID);
                        } else if (part.Equals("sys:ownerId")) {
                            part = getId(ID_OWNER_ID);
                        } else {
                            part = (string) variableTable.get(part);
                        }

                        if (part == null) {
                            part = "(undefined)";
                        }

                        for (int i = 0; i < part.Length; i++) {
                            char c = part[i];

                            if (!encode || CHAR_LIST.IndexOf(c) >= 0) {
                                substBuffer.append(c);
                            } else {
                                substBuffer.append('%');
                                c = (char) (c & 0xFF);
                                // The high and low nibbles index CHAR_LIST, whose first 16
                                // characters are the hex digits 0-9 and A-F.
                                substBuffer.append(CHAR_LIST[c >> 4]);
                                substBuffer.append(CHAR_LIST[c & 0x0F]);
                            }
                        }
                    } else {
                        substBuffer.append(part);
                    }
                }

                substVariable = !substVariable;
                pos = nextPos + 1;
            }

            string retVal = substBuffer.ToString();
            substInput = null;
            substBuffer = null;

            return retVal;
        }

        /// <summary>
        /// Unpacks an ad container. It reads an optional 4-byte length and an 8-byte id, and
        /// returns the id at once when idOnly is set. Otherwise it reads a 16-bit buffer count, a
        /// pair of lengths per buffer (packed, and an unpacked one it skips), then each packed
        /// buffer. Each decoded buffer goes into a fresh bufferList. dataIn is the shared static
        /// stream and is closed at the end.
        /// </summary>
        private static long disassemble(byte[] inputBuffer, bool skipLength, bool idOnly)
        {
            dataIn = new DataInputStream(new ByteArrayInputStream(inputBuffer));

            if (skipLength) {
                dataIn.readInt();
            }

            long advertId = dataIn.readLong();

            if (!idOnly) {
                int bufferCount = dataIn.readShort();
                if (bufferCount < 0) {
                    throw new System.IO.IOException();
                }
                int[] dataLength = new int[bufferCount];

                bufferList = new byte[bufferCount][];

                for (int i = 0; i < dataLength.Length; i++) {
                    dataLength[i] = dataIn.readInt(); // dataLengthZipped
                    // Each packed length must be at least 1 (for the compression byte) and no
                    // larger than the whole input.
                    if (dataLength[i] <= 0 || dataLength[i] > inputBuffer.Length) {
                        throw new System.IO.IOException();
                    }
                    dataIn.readInt(); // dataLengthUnzipped
                }

                for (int i = 0; i < dataLength.Length; i++) {
                    byte[] rawBuffer = new byte[dataLength[i]];
                    dataIn.readFully(rawBuffer);
                    byte[] buffer;
                    int j, k, value;
                    switch (rawBuffer[0]) {
                        case COMPRESSION_NONE:
                            j = rawBuffer.Length - 1;
                            buffer = new byte[j];

                            while (--j >= 0) {
                                buffer[j] = rawBuffer[j + 1];
                            }

                            break;
                        default: // run length encoding
                            if (rawBuffer.Length < 4) {
                                throw new System.IO.IOException();
                            }
                            j = 4;
                            k = 0;
                            // RLE output size is the 24-bit big-endian number in bytes 1 to 3;
                            // tokens start at byte 4.
                            buffer = new byte[(((int) rawBuffer[1] & 255) << 16) | (((int) rawBuffer[2] & 255) << 8) | ((int) rawBuffer[3] & 255)];
                            while (j < rawBuffer.Length) {
                                // The control byte is signed. A positive n copies the next n
                                // bytes. Zero or a negative v repeats the following byte 2 - v
                                // times, so 0 gives 2 copies and -3 gives 5. Both paths check
                                // bounds before writing.
                                value = (int)rawBuffer[j++];

                                if (value > 0) {
                                    if (value > rawBuffer.Length - j || value > buffer.Length - k) {
                                        throw new System.IO.IOException();
                                    }
                                    while (--value >= 0) {
                                        buffer[k++] = rawBuffer[j++];
                                    }
                                } else {
                                    value = 2 - value;
                                    if (j >= rawBuffer.Length || value > buffer.Length - k) {
                                        throw new System.IO.IOException();
                                    }
                                    byte byteValue = rawBuffer[j++];
                                    while (--value >= 0) {
                                        buffer[k++] = byteValue;
                                    }
                                }
                            }
                            break;
                    }

                    bufferList[i] = buffer;
                }
            }

            dataIn.close();
            dataIn = null;

            return advertId;
        }

        /// <summary>
        /// Downloads a batch of size bytes in 1000-byte chunks, pacing each chunk to about one
        /// second when throttled. It stops without writing if the connection stops pending. Under
        /// lifecycleLock it then writes the data into records 2 onward, each record 1000 bytes. A
        /// throttled download switches play to the RMS batch at once; otherwise resetAdvertState
        /// marks the state for reset.
        /// </summary>
        private void batchTransfer(DataInputStream dataIn, bool throttle)
        {
            int size = dataIn.readInt();

            // The batch must fit the store's pages: 50 pages allow up to 50000 bytes.
            if (size > globalRecordStorePages * 1000) {
                throw new System.IO.IOException();
            }

            byte[] rawData = new byte[size];
            int rawPos = 0;

            while (size > 0) {
                if (!checkConnection()) {
                    return;
                }
                int batchSize = 1000;
                if (batchSize > size) {
                    batchSize = size;
                }

                byte[] buffer = new byte[batchSize];
                size -= batchSize;
                long holdTime = javaNet.lang.System.currentTimeMillis();

                dataIn.readFully(buffer);

                batchSize = 0;

                while (batchSize < buffer.Length) {
                    rawData[rawPos + batchSize] = buffer[batchSize];
                    batchSize++;
                }

                rawPos += batchSize;

                // holdTime becomes start + 1000 - now, the time left in this chunk's second; a
                // read that took 300 ms sleeps 700.
                holdTime += 1000 - javaNet.lang.System.currentTimeMillis();
                if (!throttle) {
                    holdTime = 0;
                }

                if (holdTime > 0) {
                    sleep((int) holdTime, false);
                }
            }

            lock (lifecycleLock) {
                int length = rawData.Length;
                rawPos = 0;
                // Record 1 holds the persisted state, so batch data starts at record 2.
                int recId = 2;
                RecordStore recordStore = null;

                // A throttled download is discarded unless the player is destroyed, so records are
                // not rewritten while an ad may be playing.
                if (throttle && state != STATE_DESTROYED) {
                    return;
                }

                try {
                    recordStore = RecordStore.openRecordStore(RECORD_STORE_NAME, false);
                    byte[] buffer = new byte[1000];

                    while (length > 0) {
                        int batchSize = 1000;

                        if (batchSize > length) {
                            batchSize = length;
                        }

                        int pos = 0;

                        while (pos < batchSize) {
                            buffer[pos] = rawData[rawPos + pos];
                            pos++;
                        }

                        // The last chunk is zero-padded to a full record; 2500 bytes fill records
                        // 2, 3 and 4, with 500 zeros at the end of record 4.
                        while (pos < 1000) {
                            buffer[pos++] = 0;
                        }

                        recordStore.setRecord(recId, buffer, 0, 1000);

                        recId++;
                        length -= batchSize;
                        rawPos += batchSize;
                    }
                } finally {
                    if (recordStore != null) {
                        recordStore.closeRecordStore();
                    }
                    recordStore = null;
                }

                // Throttled: the RMS batch becomes current. Index and batch count restart at -1,
                // RMS slots 5 to 9 are cleared, and the state is saved.
                if (throttle) {
                    globalBatchSelector = BATCH_SELECTOR_RMS;
                    globalAdvertIndex = -1;
                    globalBatchCount = -1;
                    initAdvertStates();
                    storeState(null);
                } else {
                    resetAdvertState = true;
                }
            }
        }

        /// <summary>
        /// Blocks until runConnection signals a result, the run stops or the budget runs out, and
        /// reports whether the exchange succeeded. While the timeout is armed it redraws the
        /// progress bar: 22500 ms left gives 22500 * 100 / 45000 = 50 pixels. A request still
        /// pending on exit is marked as failed.
        /// </summary>
        public virtual bool waitConnection()
        {
            bool retVal;

            lock (this) {
                while (connectionState == CONNECTION_STATE_PENDING && run_Renamed_Field) {
                    long currentTime = javaNet.lang.System.currentTimeMillis();

                    if (connectionTimeout > 0) {
                        int value = (int) (connectionTimeout - currentTime);

                        if (value < 0) {
                            value = 0;
                        }

                        myThis.setProgress(value * 100 / CONNECTION_TIMEOUT);
                        myThis.repaint();
                        myThis.serviceRepaints();

                        if (value == 0) {
                            break;
                        }
                    }

                    try {
                        // Waking every 500 ms keeps the progress bar moving even when no signal
                        // arrives.
                        WMUtils.MonitorHelper.Wait(this, 500);
                    } catch (ThreadInterruptedException) {
                    }
                }

                if (connectionState == CONNECTION_STATE_PENDING) {
                    connectionState = CONNECTION_STATE_FAILURE;
                }

                retVal = (connectionState == CONNECTION_STATE_OK);
            }

            return retVal;
        }

        /// <summary>
        /// Publishes the outcome and wakes waitConnection; checkConnection then returns false,
        /// which ends runConnection's retry loop and batchTransfer's chunk loop.
        /// </summary>
        private void signalConnection(int connectionState)
        {
            lock (this) {
                this.connectionState = connectionState;
                WMUtils.MonitorHelper.PulseAll(this);
            }
        }

        private bool checkConnection()
        {
            bool retVal;

            lock (this) {
                retVal = connectionState == CONNECTION_STATE_PENDING;
            }

            return retVal;
        }

        /// <summary>
        /// Pauses or resumes the connection budget. Disabling subtracts the time since the last
        /// enable, never going below 0. With 45000 ms left and 10000 ms enabled, 35000 remain.
        /// runConnection pauses it around each Connector.open, so time spent opening is not
        /// counted.
        /// </summary>
        private void enableConnectionTimeout(bool enable)
        {
            lock (this) {
                long currentTime = javaNet.lang.System.currentTimeMillis();

                if (enable) {
                    connectionTimeout = currentTime + connectionRemainingTime;
                    connectionEnableTime = currentTime;
                } else {
                    connectionTimeout = 0;

                    if (connectionEnableTime > 0) {
                        connectionRemainingTime -= currentTime - connectionEnableTime;

                        if (connectionRemainingTime < 0) {
                            connectionRemainingTime = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one request holding the command, device size, counters, memory, platform, ids and
        /// per-advert statistics. It then tries up to three transports in turn, until one succeeds
        /// or the request stops pending. Sources 0 and 1 are HTTP POST and source 2 is a socket. A
        /// response whose first byte is 0 or 2 counts as success, and byte 0 also carries the
        /// command's payload. A security exception ends all attempts; other failures move on to the
        /// next source.
        /// </summary>
        private void runConnection()
        {
            byte[] buffer;

            DataOutputStream dataOut = null;
            ByteArrayOutputStream byteArrayOut = null;

            try {
                byteArrayOut = new ByteArrayOutputStream();
                dataOut = new DataOutputStream(byteArrayOut);

                // Four header bytes; the fourth is overwritten with the source number before each
                // attempt.
                dataOut.writeByte(0x00);
                dataOut.writeByte(0x02);
                dataOut.writeByte(connectionCommand);
                dataOut.writeByte(0x00);

                dataOut.writeBoolean(connectionThrottle);
                dataOut.writeInt(connectionEndpoint);
                dataOut.writeShort(displayWidth);
                dataOut.writeShort(displayHeight);
                dataOut.writeShort(globalCount);
                dataOut.writeShort(globalBatchCount);
                dataOut.writeLong(javaNet.lang.System.currentTimeMillis());
                dataOut.writeLong(globalFirstStartTime);
                dataOut.writeInt(globalTotalPlayDuration);
                dataOut.writeInt(globalLastPlayDuration);
                dataOut.writeShort(globalNumberOfSamples);
                dataOut.writeInt(globalRecordStoreSize);
                dataOut.writeShort(globalRecordStorePages);

                Runtime runtime = Runtime.getRuntime();
                dataOut.writeLong((long) runtime.totalMemory());
                dataOut.writeLong((long) runtime.freeMemory());
                string item = null;

                // Hosts that forbid reading the platform property report "Applet" instead.
                try {
                    item = javaNet.lang.System.getProperty("microedition.platform");
                } catch (System.Security.SecurityException) {
                    item = "Applet";
                }

                if (item == null) {
                    item = "";
                }

                dataOut.writeUTF(item);
                dataOut.writeUTF(getId(ID_ADVERT_ID));
                dataOut.writeUTF(getId(ID_BATCH_ID));
                dataOut.writeUTF(getId(ID_RANDOM_ID));
                dataOut.writeUTF(getId(ID_CUSTOM_ID));
                dataOut.writeUTF(getId(ID_DOWNLOAD_ID));
                dataOut.writeUTF(getId(ID_INSTANCE_ID));
                dataOut.writeUTF(getId(ID_JAR_ID));
                dataOut.writeUTF(getId(ID_APPLICATION_ID));
                dataOut.writeUTF(getId(ID_OWNER_ID));

                int j = advertIdList.Length;
                dataOut.writeShort(j);

                while (--j >= 0) {
                    dataOut.writeUTF(javaNet.lang.Long.ToString(advertIdList[j]));
                }

                // Statistics are sent for the five slots of the current batch: offset 0 for JAR, 5
                // for RMS.
                int index = globalBatchSelector == BATCH_SELECTOR_JAR ? BATCH_SELECTOR_JAR : LIMIT_ADVERTS;

                serializeNumberArray(dataOut, advertStartCount, 2, index, LIMIT_ADVERTS);
                serializeNumberArray(dataOut, advertEndCount, 2, index, LIMIT_ADVERTS);
                serializeNumberArray(dataOut, advertStartClickCount, 2, index, LIMIT_ADVERTS);
                serializeNumberArray(dataOut, advertEndClickCount, 2, index, LIMIT_ADVERTS);
                serializeNumberArrayArray(dataOut, advertEventCounts, 2, index, LIMIT_ADVERTS);
                serializeNumberArrayArray(dataOut, advertScreenCounts, 2, index, LIMIT_ADVERTS);

                buffer = byteArrayOut.toByteArray();
            } catch (System.Exception) {
                signalConnection(CONNECTION_STATE_FAILURE);
                return;
            } finally {
                if (dataOut != null) {
                    try {
                        dataOut.close();
                    } catch (System.Exception) {
                    }
                }
                dataOut = null;
                byteArrayOut = null;
            }
            javax.microedition.io.StreamConnection connection = null;
            DataInputStream dataIn = null;
            int source;

            // checkConnection in the loop condition stops retrying once the request has been
            // resolved elsewhere, for example failed by a waitConnection timeout.
            for (source = 0; checkConnection() && source < 3; source++) {
                buffer[3] = (byte) source;
                try {
                    try {
                        enableConnectionTimeout(false);

                        // HTTP-only mode skips the socket source and stream-only mode skips both
                        // HTTP sources.
                        if (source == 2) {
                            if (connectionMode == CONNECTION_MODE_HTTP) {
                                continue;
                            }
                            connection = (javax.microedition.io.StreamConnection)javax.microedition.io.Connector.open("socket://ws.adserver.example:1972");
                        } else {
                            if (connectionMode == CONNECTION_MODE_STREAM) {
                                continue;
                            }
                            connection = (javax.microedition.io.HttpConnection)javax.microedition.io.Connector.open("http://ws.adserver.example/adFlex/dyn/microPlayer");
                            ((javax.microedition.io.HttpConnection) connection).setRequestMethod("POST");
                        }

                        enableConnectionTimeout(true);

                        // Only source 1 sets Content-Length explicitly, and it skips the explicit
                        // flush; the two HTTP sources differ in just these two ways.
                        if (source == 1) {
                            ((javax.microedition.io.HttpConnection) connection).setRequestProperty("Content-Length", javaNet.lang.Integer.ToString(buffer.Length));
                        }

                        dataOut = connection.openDataOutputStream();
                        dataOut.writeInt(buffer.Length);
                        dataOut.write(buffer);

                        if (source != 1) {
                            dataOut.flush();
                        }
                        
                        // Both HTTP sources require status 200; the socket has no status to check.
                        if (source != 2) {
                            int responseCode = ((javax.microedition.io.HttpConnection) connection).getResponseCode();
                            if (responseCode != 200) {
                                throw new System.IO.IOException();
                            }
                        }

                        dataIn = connection.openDataInputStream();

                        // Only 2 and 0 are accepted; any other first byte throws and moves on to
                        // the next source.
                        int flags = dataIn.readByte();
                        switch (flags) {
                            case ADVERT_VERSION:
                            case COMPRESSION_NONE:
                                if (flags == BATCH_VERSION) {
                                    switch (connectionCommand) {
                                        case 0: // COMMAND_BATCH_UPDATE
                                            batchTransfer(dataIn, connectionThrottle);
                                            break;
                                        case 1: // COMMAND_GET_VARIABLES
                                            int number = dataIn.readShort();

                                            // number counts strings, not pairs; 4 reads two
                                            // key/value pairs into variableTable.
                                            for (int i = 0; i < number; i += 2) {
                                                string key = dataIn.readUTF();
                                                string value = dataIn.readUTF();
                                                variableTable.put(key, value);
                                            }
                                            break;
                                    }
                                }

                                signalConnection(CONNECTION_STATE_OK);
                                return;
                        }
			
                        throw new System.IO.IOException();
                    } catch (System.Security.SecurityException) {
                        signalConnection(CONNECTION_STATE_FAILURE);
                        return;
                    } catch (System.Exception) {
                    }
                } finally {
                    if (dataOut != null) {
                        try {
                            dataOut.close();
                        } catch (System.Exception) {
                        }
                    }
                    dataOut = null;

                    if (dataIn != null) {
                        try {

                            dataIn.close();
                        } catch (System.Exception) {
                        }
                    }
                    dataIn = null;

                    if (connection != null) {
                        try {
                            connection.close();
                        } catch (System.Exception) {
                        }
                    }
                    connection = null;
                }
            }
            signalConnection(CONNECTION_STATE_FAILURE);
        }

        /// <summary>
        /// Evaluates the rule at ruleIndex against the current advert and screen. Known variable
        /// codes select a counter or a time in whole seconds: tenths 35 gives 3. Any other code is
        /// negated and used as an event counter index, so -4 reads event 4. Operator 6 tests
        /// divisibility and any unknown operator tests non-divisibility: globalCount 12 with value
        /// 4 and operator 6 is true. A rule value of 0 with either modulo operator throws
        /// DivideByZeroException.
        /// </summary>
        private static bool checkRuleCondition()
        {
            switch (ruleVariable[ruleIndex]) {
                case RULE_VARIABLE_GLOBAL_COUNTER:
                    leftHandSide = globalCount;
                    break;
                case RULE_VARIABLE_START_ADVERT_COUNTER:
                    leftHandSide = advertStartCount[globalAdvertIndex];
                    break;
                case RULE_VARIABLE_END_ADVERT_COUNTER:
                    leftHandSide = advertEndCount[globalAdvertIndex];
                    break;
                case RULE_VARIABLE_START_ADVERT_CLICK_COUNTER:
                    leftHandSide = advertStartClickCount[globalAdvertIndex];
                    break;
                case RULE_VARIABLE_END_ADVERT_CLICK_COUNTER:
                    leftHandSide = advertEndClickCount[globalAdvertIndex];
                    break;
                case RULE_VARIABLE_SCREEN_COUNTER:
                    leftHandSide = advertScreenCounts[globalAdvertIndex][screenId];
                    break;
                case RULE_VARIABLE_SCREEN_TIME:
                    leftHandSide = tenths / LIMIT_EVENTS;
                    break;
                case RULE_VARIABLE_SELECTION_TIME:
                    leftHandSide = selectionTenths / LIMIT_EVENTS;
                    break;
                default:
                    leftHandSide = advertEventCounts[globalAdvertIndex][-ruleVariable[ruleIndex]];
                    break;
            }
            rightHandSide = ruleValue[ruleIndex];
            switch (ruleOperator[ruleIndex]) {
                case RULE_OPERATOR_EQUAL:
                    return leftHandSide == rightHandSide;
                case RULE_OPERATOR_NOT_EQUAL:
                    return leftHandSide != rightHandSide;
                case RULE_OPERATOR_LESS:
                    return leftHandSide < rightHandSide;
                case RULE_OPERATOR_GREATER:
                    return leftHandSide > rightHandSide;
                case RULE_OPERATOR_LESS_OR_EQUAL:
                    return leftHandSide <= rightHandSide;
                case RULE_OPERATOR_GREATER_OR_EQUAL:
                    return leftHandSide >= rightHandSide;
                case RULE_OPERATOR_DIVISIBLE:
                    return (leftHandSide % rightHandSide) == 0;
                default:
                    return (leftHandSide % rightHandSide) != 0;
            }
        }

        /// <summary>
        /// Rebuilds per-pixel alpha by drawing the image over white and over black and comparing
        /// the blue byte with the original. A dark pixel uses the white pass: blue 0 that shows 128
        /// over white gives 255 * (128 - 255) / (0 - 255) = 127. A light pixel uses the black pass:
        /// 255 * black / blue. Results below 16 become 0 and 240 or above become 255. origData must
        /// hold width * height values.
        /// </summary>
        private static void imageToRgb(int[] origData, Image origImage)
        {
            int width = origImage.getWidth();
            int height = origImage.getHeight();
            Image whiteImage = Image.createImage(width, height);
            int length = width * height;
            origImage.getRGB(origData, 0, width, 0, 0, width, height);
            Graphics g = whiteImage.getGraphics();
            g.setColor(0xFFFFFF);
            g.fillRect(0, 0, width, height);
            g.drawImage(origImage, 0, 0, Graphics.TOP | Graphics.LEFT);
            int[] white = new int[length];
            whiteImage.getRGB(white, 0, width, 0, 0, width, height);
            g = whiteImage.getGraphics();
            g.setColor(0x000000);
            g.fillRect(0, 0, width, height);
            g.drawImage(origImage, 0, 0, Graphics.TOP | Graphics.LEFT);
            origImage = null;
            int[] black = new int[length];
            whiteImage.getRGB(black, 0, width, 0, 0, width, height);
            whiteImage = null;
            for (int i = 0; i < length; i++) {
                int value = origData[i];
                int intensity;
                int valueIntensity = (value & 255);

                if (valueIntensity < 128) {
                    intensity = 0xFF * ((white[i] & 255) - 255) / (valueIntensity - 255);
                } else {
                    intensity = 0xFF * (black[i] & 255) / valueIntensity;
                }

                if (intensity < 16) {
                    intensity = 0;
                }
                if (intensity >= 240) {
                    intensity = 255;
                }

                value = (value & 0xFFFFFF) | (intensity << 24);
                origData[i] = value;
            }
        }

        /// <summary>
        /// Frame loop. It computes a frame with painting disabled, handles keys, then paints and
        /// sleeps so each frame lasts about 100 ms. A 30 ms frame sleeps 70. The loop ends when
        /// calculateFrame returns false or, after a painted frame, when the run flag has been
        /// cleared.
        /// </summary>
        private static void staticRun()
        {
            firstCalculatedFrame = true;
            selectionTenths = 0;
	
            while (true) {
                millis = (int) javaNet.lang.System.currentTimeMillis();
                globalEntropy *= (millis | 1);
                myThis.setPaintMode(PAINT_MODE_DISABLED);
                if (!calculateFrame()) {
                    break;
                }
                // In any-key-stops mode, a key press ends the run and selection is not used.
                if ((initAdvertFlags & INIT_ADVERT_FLAGS_ANY_KEY_STOPS) != 0) {
                    // any key stops
                    if (keyFlag) {
                        run_Renamed_Field = false;
                    }
                } else if (allowInteraction) {
                    selectionTenths++;
                    if (keyFlag) {
                        selectionTenths = 0;
	
                        // Codes 19 and 21 move the selection back with wrap-around from the first
                        // element to the last; 1 and 20 move it forward modulo the count. Any
                        // other code runs the selected element's action.
                        switch (keyAction) {
                            case 19:
                            case 21:
                                selectedElementIndex--;
                                if (selectedElementIndex < 0) {
                                    selectedElementIndex = selectableElementIndexes.Length - 1;
                                }
                                break;
                            case 1:
                            case 20:
                                selectedElementIndex = (selectedElementIndex + 1) % selectableElementIndexes.Length;
                                break;
                            default:
                                int element = selectableElementIndexes[selectedElementIndex];
                                actionIndex = elementActionIndex[element];
                                handleAction();
                                break;
                        }
                    }
                }
	
                // Clearing the flag every frame means each press acts once.
                keyFlag = false;
                if (tenths != 0) {
                    myThis.setPaintMode(PAINT_MODE_NORMAL);
                    myThis.repaint();
                    myThis.serviceRepaints();
                    millis = (int) javaNet.lang.System.currentTimeMillis() - millis;
                    if (millis < 100) {
                        sleep(100 - millis, true);
                    }
	
                    if (!run_Renamed_Field) {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For command type 5, copies the text box content into the selected input element and its
        /// variable, then rebuilds that element's buffer in the current frame. A failed rebuild
        /// keeps the old buffer. The text box reference is dropped for every command.
        /// </summary>
        public void commandAction(Command command, Displayable displayable)
        {
            if (command.getCommandType() == 5) {
                currentElementIndex = selectableElementIndexes[selectedElementIndex];
                elementTextText[currentElementIndex] = textBox.getString();
                variableTable.put(elementInputVariableName[currentElementIndex], textBox.getString());

                for (int i = 0; i < elementIndexes.Length; i++) {
                    if (elementIndexes[i] == currentElementIndex) {
                        try {
                            frameBufferList[i] = createTextFrameBuffer();
                        } catch (System.Exception) {
                        }

                        break;
                    }
                }
            }
            textBox = null;
        }


        /// <summary>
        /// Decodes one buffer into the static fields for its type. State must be read in exactly
        /// the order storeState writes it. An advert buffer must carry version 2 and fills every
        /// screen, rule, element, effect, action and font array. Batch info must carry version 0.
        /// Unknown types are decoded as adverts.
        /// </summary>
        private static void parseBuffer(int bufferType, byte[] buffer)
        {
            dataIn = new DataInputStream(new ByteArrayInputStream(buffer));
            switch (bufferType) {
                case BUFFER_TYPE_STATE:
                    globalDisable = dataIn.readBoolean();
                    globalBatchSelector = (int) dataIn.readByte();
                    globalAdvertIndex = (int) dataIn.readByte();
                    globalCount = (int) dataIn.readShort();
                    globalBatchCount = (int) dataIn.readShort();
                    globalRandomId = dataIn.readLong();
                    globalEntropy = dataIn.readLong();
                    globalStartTime = dataIn.readLong();
                    globalFirstStartTime = dataIn.readLong();
                    globalTotalPlayDuration = dataIn.readInt();
                    globalLastPlayDuration = dataIn.readInt();
                    globalNumberOfSamples = (int) dataIn.readShort();
                    globalRecordStoreSize = dataIn.readInt();
                    globalRecordStorePages = dataIn.readShort();
                    advertNextStartScreenIndex = deserializeNumberArray(1);
                    advertNextEndScreenIndex = deserializeNumberArray(1);
                    advertStartCount = deserializeNumberArray(2);
                    advertEndCount = deserializeNumberArray(2);
                    advertStartClickCount = deserializeNumberArray(2);
                    advertEndClickCount = deserializeNumberArray(2);
                    advertEventCounts = deserializeNumberArrayArray(2);
                    advertScreenCounts = deserializeNumberArrayArray(2);
                    break;
                case BUFFER_TYPE_ADVERT:
                default:
                    microAdVersion = (int) dataIn.readByte();

                    if (microAdVersion != ADVERT_VERSION) {
                        throw new System.IO.IOException();
                    }

                    microAdWidth = (int) dataIn.readShort();
                    microAdHeight = (int) dataIn.readShort();
                    microAdInitialStartScreenIndex = (int) dataIn.readByte();
                    microAdInitialEndScreenIndex = (int) dataIn.readByte();
                    screenColor = deserializeNumberArray(4);
                    screenBorderColor = deserializeNumberArray(4);
                    screenElementIndexes = deserializeNumberArrayArray(1);
                    screenSelectableElementIndexes = deserializeNumberArrayArray(1);
                    screenRuleIndexes = deserializeNumberArrayArray(1);
                    ruleVariable = deserializeNumberArray(1);
                    ruleOperator = deserializeNumberArray(1);
                    ruleValue = deserializeNumberArray(2);
                    ruleActionIndex = deserializeNumberArray(1);
                    elementType = deserializeNumberArray(1);
                    elementX = deserializeNumberArray(2);
                    elementY = deserializeNumberArray(2);
                    elementWidth = deserializeNumberArray(2);
                    elementHeight = deserializeNumberArray(2);
                    elementEffectIndexes = deserializeNumberArrayArray(1);
                    elementActionIndex = deserializeNumberArray(1);
                    elementFlags = deserializeNumberArray(1);
                    elementImageDataIndex = deserializeNumberArray(1);
                    elementTextText = deserializeStringArray();
                    elementTextAlignment = deserializeNumberArray(1);
                    elementTextFontIndex = deserializeNumberArray(1);
                    elementTextFontColor = deserializeNumberArray(4);
                    elementTextBackgroundColor = deserializeNumberArray(4);
                    elementInputVariableName = deserializeStringArray();
                    elementInputFrameColor = deserializeNumberArray(4);
                    effectType = deserializeNumberArray(1);
                    effectOffsetStatic = deserializeNumberArray(2);
                    effectDuration = deserializeNumberArray(2);
                    effectAnyFrom = deserializeNumberArray(2);
                    effectMoveFromY = deserializeNumberArray(2);
                    effectAnyTo = deserializeNumberArray(2);
                    effectMoveToY = deserializeNumberArray(2);
                    effectAnyDirection = deserializeNumberArray(1);
                    effectAgain = deserializeNumberArray(2);
                    effectUntil = deserializeNumberArray(2);
                    effectAllowInteraction = deserializeNumberArray(1);
                    actionType = deserializeNumberArray(1);
                    actionFlags = deserializeNumberArray(1);
                    actionEventId = deserializeNumberArray(1);
                    actionGotoTargetScreenIndex = deserializeNumberArray(1);
                    actionAnyNextStartScreenIndex = deserializeNumberArray(1);
                    actionAnyNextEndScreenIndex = deserializeNumberArray(1);
                    actionBrowseUrl = deserializeStringArray();
                    actionHttpEndpoint = deserializeNumberArray(4);
                    actionAnySuccessActionIndex = deserializeNumberArray(1);
                    actionAnyFailureActionIndex = deserializeNumberArray(1);
                    fontCharacters = deserializeNumberArrayArray(2);
                    fontCharacterDisplacements = deserializeNumberArrayArray(1);
                    fontCharacterIncrements = deserializeNumberArrayArray(1);
                    fontCharacterOffsets = deserializeNumberArrayArray(2);
                    fontCharacterWidths = deserializeNumberArrayArray(1);
                    fontHeight = deserializeNumberArray(1);
                    fontDataIndex = deserializeNumberArray(1);
                    break;
                case BUFFER_TYPE_BATCH_INFO: 
                    batchVersion = dataIn.readByte();

                    if (batchVersion != BATCH_VERSION) {
                        throw new System.IO.IOException();
                    }

                    batchTimeLimit = dataIn.readLong();
                    batchCountLimit = dataIn.readShort();
                    batchModulo = (int) dataIn.readByte();
                    batchOffset = (int) dataIn.readByte();
                    break;
            }
            dataIn.close();
            dataIn = null;
        }

        /// <summary>
        /// Serializes the global counters and per-advert arrays in the order parseBuffer reads them
        /// back and writes them to record 1. A store passed in is left open for the caller;
        /// otherwise the store is opened and closed here. The store must already exist because it
        /// is opened without create.
        /// </summary>
        private static void storeState(RecordStore openRecordStore)
        {
            byteArrayOut = new ByteArrayOutputStream();
            dataOut = new DataOutputStream(byteArrayOut);

            dataOut.writeBoolean(globalDisable);
            dataOut.writeByte(globalBatchSelector);
            dataOut.writeByte(globalAdvertIndex);
            dataOut.writeShort(globalCount);
            dataOut.writeShort(globalBatchCount);
            dataOut.writeLong(globalRandomId);
            dataOut.writeLong(globalEntropy);
            dataOut.writeLong(globalStartTime);
            dataOut.writeLong(globalFirstStartTime);
            dataOut.writeInt(globalTotalPlayDuration);
            dataOut.writeInt(globalLastPlayDuration);
            dataOut.writeShort(globalNumberOfSamples);
            dataOut.writeInt(globalRecordStoreSize);
            dataOut.writeShort(globalRecordStorePages);
            serializeNumberArray(dataOut, advertNextStartScreenIndex, 1, 0, -1);
            serializeNumberArray(dataOut, advertNextEndScreenIndex, 1, 0, -1);
            serializeNumberArray(dataOut, advertStartCount, 2, 0, -1);
            serializeNumberArray(dataOut, advertEndCount, 2, 0, -1);
            serializeNumberArray(dataOut, advertStartClickCount, 2, 0, -1);
            serializeNumberArray(dataOut, advertEndClickCount, 2, 0, -1);
            serializeNumberArrayArray(dataOut, advertEventCounts, 2, 0, -1);
            serializeNumberArrayArray(dataOut, advertScreenCounts, 2, 0, -1);
            byte[] buffer = byteArrayOut.toByteArray();
            byteArrayOut = null;
            dataOut.close();
            dataOut = null;

            RecordStore recordStore = openRecordStore;

            try {
                if (recordStore == null) {
                    recordStore = RecordStore.openRecordStore(RECORD_STORE_NAME, false);
                }
                recordStore.setRecord(BUFFER_TYPE_ADVERT, buffer, 0, buffer.Length);
            } finally {
                if (openRecordStore == null && recordStore != null) {
                    recordStore.closeRecordStore();
                }
                recordStore = null;
            }
        }

        /// <summary>
        /// Clears advert slots for the current batch. For JAR, all 10 slots are allocated afresh.
        /// For RMS, only slots 5 to 9 are cleared and the arrays must already exist, so the JAR
        /// counters in 0 to 4 survive.
        /// </summary>
        private static void initAdvertStates()
        {
            if (globalBatchSelector == BATCH_SELECTOR_JAR) {
                advertNextStartScreenIndex = new int[LIMIT_EVENTS];
                advertNextEndScreenIndex = new int[LIMIT_EVENTS];
                advertStartCount = new int[LIMIT_EVENTS];
                advertEndCount = new int[LIMIT_EVENTS];
                advertStartClickCount = new int[LIMIT_EVENTS];
                advertEndClickCount = new int[LIMIT_EVENTS];
                advertEventCounts = new int[LIMIT_EVENTS][];
                advertScreenCounts = new int[LIMIT_EVENTS][];

                for (int i = 0; i < LIMIT_EVENTS; i++) {
                    advertNextStartScreenIndex[i] = 0;
                    advertNextEndScreenIndex[i] = 0;
                    advertStartCount[i] = 0;
                    advertEndCount[i] = 0;
                    advertStartClickCount[i] = 0;
                    advertEndClickCount[i] = 0;
                    advertEventCounts[i] = new int[LIMIT_EVENTS];
                    advertScreenCounts[i] = new int[LIMIT_SCREENS];
                }
            } else {
                int s = LIMIT_ADVERTS;

                while (s < LIMIT_EVENTS) {
                    advertNextStartScreenIndex[s] = 0;
                    advertNextEndScreenIndex[s] = 0;
                    advertStartCount[s] = 0;
                    advertEndCount[s] = 0;
                    advertStartClickCount[s] = 0;
                    advertEndClickCount[s] = 0;
                    advertEventCounts[s] = new int[LIMIT_EVENTS];
                    advertScreenCounts[s] = new int[LIMIT_SCREENS];
                    ++s;
                }
            }
        }

        /// <summary>
        /// Perform a cleanup of any leftover associated data from the current run/pause.
        /// </summary>
        public virtual void cleanUp()
        {
            // Disabling painting first waits for any paint in progress, so paint does not meet the
            // arrays nulled below.
            setPaintMode(PAINT_MODE_DISABLED);
            if (dataIn != null) {
                try {
                    dataIn.close();
                } catch (System.Exception) {
                }
            }
            dataIn = null;
            if (dataOut != null) {
                try {
                    dataOut.close();
                } catch (System.Exception) {
                }
            }
            dataOut = null;
            byteArrayOut = null;
            screenColor = null;
            screenBorderColor = null;
            screenElementIndexes = null;
            screenSelectableElementIndexes = null;
            screenRuleIndexes = null;
            ruleVariable = null;
            ruleOperator = null;
            ruleValue = null;
            ruleActionIndex = null;
            elementType = null;
            elementX = null;
            elementY = null;
            elementWidth = null;
            elementHeight = null;
            elementEffectIndexes = null;
            elementActionIndex = null;
            elementFlags = null;
            elementImageDataIndex = null;
            elementTextText = null;
            elementTextAlignment = null;
            elementTextFontIndex = null;
            elementTextFontColor = null;
            elementTextBackgroundColor = null;
            elementInputVariableName = null;
            elementInputFrameColor = null;
            effectType = null;
            effectOffset = null;
            effectOffsetStatic = null;
            effectDuration = null;
            effectAnyFrom = null;
            effectMoveFromY = null;
            effectAnyTo = null;
            effectMoveToY = null;
            effectAnyDirection = null;
            effectAgain = null;
            effectUntil = null;
            effectAllowInteraction = null;
            actionType = null;
            actionFlags = null;
            actionEventId = null;
            actionGotoTargetScreenIndex = null;
            actionAnyNextStartScreenIndex = null;
            actionAnyNextEndScreenIndex = null;
            actionBrowseUrl = null;
            actionHttpEndpoint = null;
            actionAnySuccessActionIndex = null;
            actionAnyFailureActionIndex = null;
            fontCharacters = null;
            fontCharacterDisplacements = null;
            fontCharacterIncrements = null;
            fontCharacterOffsets = null;
            fontCharacterWidths = null;
            fontHeight = null;
            fontDataIndex = null;
            // A restart keeps the drawing instance so the next run can reuse it.
            if (!restart) {
                myThis = null;
            }
            frameBufferList = null;
            selectableElementIndexes = null;
            elementIndexes = null;
            elementVisible = null;
            effectIndexes = null;
            renderOffsetX = null;
            renderOffsetY = null;
            renderWidth = null;
            renderHeight = null;
            renderAlpha = null;
            renderScale = null;
            renderRotate = null;
            lookupTable = null;
            bufferList = null;
            currentFontCharacters = null;
            currentFontCharacterDisplacements = null;
            currentFontCharacterIncrements = null;
            currentFontCharacterOffsets = null;
            currentFontCharacterWidths = null;
            currentFontImage = null;
            characterIndexes = null;
            characterX = null;
            characterY = null;
            characterData = null;
            sineTable = null;
        }

        private void threadGlue()
        {
            byte oldState;

            // Marks the player destroyed and wakes every thread blocked in stopAdvert or
            // waitAdvert.
            lock (lifecycleLock) {
                oldState = state;
                state = STATE_DESTROYED;
                WMUtils.MonitorHelper.PulseAll(lifecycleLock);

                if (oldState == STATE_SHUTDOWN || location == LOCATION_NONE) {
                    return;
                }
            }
        }

        /// <summary>
        /// Pauses the active ad without shutting it down.
        /// </summary>
        public virtual void pauseAdvert()
        {
            // Only an active ad can be paused; other states are left unchanged.
            lock (lifecycleLock) {
                if (state != STATE_ACTIVE) {
                    return;
                }
                state = STATE_PAUSED;
            }
        }

        /// <summary>
        /// Shuts the current ad down and waits until it has been destroyed.
        /// </summary>
        public virtual void stopAdvert()
        {
            // A second caller, or one arriving after destruction, returns at once without waiting.
            // The first caller clears the run flag and blocks until threadGlue reports
            // destruction.
            lock (lifecycleLock) {
                if (state == STATE_DESTROYED) {
                    return;
                }
                if (state == STATE_SHUTDOWN) {
                    return;
                }
                state = STATE_SHUTDOWN;
                run_Renamed_Field = false;

                while (state != STATE_DESTROYED) {
                    try {
                        WMUtils.MonitorHelper.Wait(lifecycleLock);
                    } catch (ThreadInterruptedException) {
                    }
                }
            }
        }

        /// <summary>
        /// The outer container's buffer 1 is itself a container, so the second disassemble replaces
        /// bufferList with its contents before the player is created.
        /// </summary>
        private static Act initAdvert(MIDlet midlet, byte[] advert, int initAdvertFlags)
        {
            disassemble(advert, true, false);
            disassemble(bufferList[1], true, false);
            Act player = actM1(midlet, LOCATION_NONE);
            Act.initAdvertFlags = initAdvertFlags;
            return player;
        }

        /// <summary>
        /// Initializes the player with the given ad data.
        /// </summary>
        public static Act initAdvert(MIDlet midlet, byte[] advert, bool anyKeyStops)
        {
            return initAdvert(midlet, advert, anyKeyStops ? INIT_ADVERT_FLAGS_ANY_KEY_STOPS : 0);
        }

        /// <summary>
        /// Initializes the player in slave mode for the given display dimensions and prepares the first screen.
        /// </summary>
        public static Act initAdvert(MIDlet midlet, byte[] advert, int width, int height)
        {
            // Slave mode fixes the display size from the arguments, starts on the JAR batch at
            // advert 0 and loads the ad from the inner container's first buffer. The caller then
            // drives frames through nextAdvertFrame and paintAdvertFrame.
            Act player = initAdvert(midlet, advert, 0x2);
            displayWidth = width;
            displayHeight = height;
            run_Renamed_Field = true;
            restart = false;
            forceQuit = false;
            browserUrl = null;
            keyFlag = false;
            variableTable = new Hashtable();
            currentElementTextFontIndex = -1;
            globalAdvertIndex = 0;
            globalBatchSelector = 0;
            initAdvertStates();
            parseBuffer(BUFFER_TYPE_ADVERT, bufferList[0]);
            screenId = microAdInitialStartScreenIndex;
            firstCalculatedFrame = true;
            return player;
        }

        /// <summary>
        /// Calculates the next frame of the ad.
        /// </summary>
        public virtual bool nextAdvertFrame()
        {
            // Painting stays disabled during calculateFrame so a concurrent paint never sees a
            // half-updated frame.
            myThis.setPaintMode(PAINT_MODE_DISABLED);
            bool calculateFrameResult = calculateFrame();
            myThis.setPaintMode(PAINT_MODE_NORMAL);
            return calculateFrameResult;
        }

        /// <summary>
        /// Renders the current frame of the ad and tells whether the ad is still running.
        /// </summary>
        public virtual bool paintAdvertFrame(Graphics graphics)
        {
            // The returned run flag tells the caller whether to keep driving frames; paint clears
            // it when drawing fails.
            paint(graphics);
            return run_Renamed_Field;
        }

        /// <summary>
        /// Perform a final cleanup after run-shutdown has occurred; equivalent to a complete freeing of ad memory
        /// resources.
        /// </summary>
        public virtual void freeAdvert()
        {
            // Frees every ad array through cleanUp, then requests a garbage collection.
            cleanUp();
            javaNet.lang.System.gc();
        }

        /// <summary>
        /// Waits until the ad has been destroyed.
        /// </summary>
        public virtual void waitAdvert()
        {
            // Blocks until threadGlue reports destruction, ignoring interrupts; it returns at once
            // if the player is already destroyed.
            lock (lifecycleLock) {
                while (state != STATE_DESTROYED) {
                    try {
                        WMUtils.MonitorHelper.Wait(lifecycleLock);
                    } catch (ThreadInterruptedException) {
                    }
                }
            }
        }

        private static void connectionCallback(string url)
        {
        }
    }
}
