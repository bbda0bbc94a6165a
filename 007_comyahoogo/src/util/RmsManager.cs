/*
 * Gives the application one static entry point for keeping and reading small persistent objects.
 * Each public call is handed either to a decorator object (when PhoneConstants.UseRMSDecorator is
 * set and s_Decorator is non-null) or to StorageManager, which picks a protected, data or cache
 * store from the priority argument. Protected records are keyed by a numeric ID that
 * protectedName2ID derives from the name, and the other stores are keyed by the name itself.
 * Record store failures are mostly logged and turned into false or null results; writes that hit a
 * full store throw, unless they go to the cache store. Get, store and delete calls report their
 * elapsed time to DataTracking. init prepares StorageManager, and reset later rebuilds it with the
 * settings StorageManager reports.
 */
using System;

using com.yahoo.go.util;

namespace com.yahoo.go.util
{
	/// <summary>The RmsManager is using storages, that are optimized for small sized data, which must be accessible with small response times.
	/// Its purpose is to allow the application an efficient storage and retrieval of data, that is temporarily stored (cached) as well as prioritized data of certain importance. 
	/// </summary>
	public class RmsManager
	{
		/// <summary>
		/// The priority chooses the store. PRIORITY_PROTECTED goes to the ID-keyed protected store,
		/// ESSENTIAL and CONFIGURATION go to the data store, and the two CACHED values go to the
		/// cache store. A value outside 0..4 matches no case: lookups then return false or null,
		/// while storeObject and deleteObject return true without touching storage.
		/// </summary>
		public const int PRIORITY_PROTECTED = 0;
		public const int PRIORITY_ESSENTIAL = 1;
		public const int PRIORITY_CONFIGURATION = 2;
		public const int PRIORITY_CACHED_OVERVIEW = 3;
		public const int PRIORITY_CACHED_DATA = 4;
		/// <summary>
		/// These two keys have no case in protectedName2ID, so passing either one to the protected
		/// methods of this class maps it to ID 0.
		/// </summary>
		public const string PROTECTED_LOGINDATA_KEY = "ProtectedLoginData";
		public const string RMS_SESSION_INFO_KEY = "SessionInfo";
		/// <summary>
		/// Any PN_ name used with a protected method needs a case in protectedName2ID; otherwise it
		/// falls through to ID 0 and shares that record with every other unmatched name.
		/// </summary>
		public const string PN_RALLALIN_HOST = "PN_GO_HOST";
		public const string PN_UDP_URL = "RS_UDP_URL";
		public const string PN_TOKEN = "RS_TOKEN";
		public const string PN_YID = "RS_YID";
		public const string PN_IMEI = "RS_IMEI";
		public const string PN_PROVISIONED = "RS_PROVISIONED";
		public const string PN_FTU_USERSCREENTEMP = "FTU.USERSCREENTEMP";
		public const string PN_FTU_FTUACCEPT = "FTU.NOMOREFTU";
		public const string PN_FTU_COUNTRY = "FTU.COUNTRY";
		public const string PN_LAST_SIGNIN_Q = "LAST_SIGNIN_QUEST";
		public const string PN_ERASE_FS_STORE = "ERASE_FS_STORAGE";
		public const string PN_PRESELECTED_HOST = "PN_PRESEL_HOST";
		public const string PN_CONFIGID = "RS_CONFIGID";
		public const string PN_LAST_DAILY_CHECK = "PN_LAST_DAILY_CHECK";
		public const string PN_CLIENT_IS_LOGGED_IN = "PN_LOG_IN";
		public const string PN_MSISDN_VERIFIED = "PN_MSISDN_VER";
		public const string PN_PREVIOUS_APPVERSION = "PN_PREVIOUS_APPVERSION";
		public const string PN_PHONE_VERIFIED = "PN_PH_VER";
		public const string PN_JAD_UNIQUE_ID = "PN_JAD_UNIQUE_ID";
		public const string PN_MAIL_SERVICE = "PN_MAIL_SERVICE";
		public const string PN_MAIL_ALERT = "PN_MAIL_ALERT";
		public const string PN_MAIL_PUSH = "PN_MAIL_PUSH";
		public const string PN_MAIL_ASK_FOR_CONFIRMATION = "PN_MAIL_ASK_FOR_CONFIRMATION";
		public const string PN_UPGRADE_ACC_CNT = "PN_UPGRADE_ACC_CNT";
		public const string PN_UPGRADE_ACC_START_CNT = "PN_UPGRADE_ACC_START_CNT";
		public const string PN_FLICKR_SETS = "PN_FLICKR_SETS";
		public const string PN_FLICKR_CONTACTS = "PN_FLICKR_CONTACTS";
		public const string PN_FLICKR_ACT_INTERVAL = "PN_FLICKR_ACT_INTERVAL";
		public const string PN_FLICKR_USER_STATUS = "PN_FLICKR_USER_STATUS";
		public const string PN_FLICKR_UPLOADED_LIST = "PN_FLICKR_UPLOADED_LIST";
		public const string PN_FLICKR_PP_LASTPOLL = "PN_FLICKR_PP_LASTPOLL";
		public const string PN_INLINEBROWSER = "PN_INLINEBROWSER";
		public const string PN_SEARCH_SAFE_SEARCH_SETTING = "PN_SEARCH_SAFE_SEARCH_SETTING";
		public const string PN_MY_CITY = "PN_MY_CITY";
		public const string PN_ONLINECONNECTION_CONF = "ONLINECONNECTION.CONF";
		public const string PN_NIGHTTIMEOPTIMIZATION_CONF = "NIGHTTIME.CONF";
		public const string PN_UNITS_CONF = "UNITS.CONF";
		public const string PN_GPS_CONF = "GPS.CONF";
		public const string PN_YHTTP_TOTAL_DATA_COUNTER = "yhttp.data_counter";
		public const string PN_PIMPANEL = "pimpanel";
		public const string PN_STARTUP_TIME = "startup_time";
		public const string PN_LOCAL_PANEL = "LOCAL.SERVICE";
		public const string PN_COUNTRY_TEXT = "country.text";
		public const string PN_START_PANEL = "start.pn";
		/// <summary>
		/// Only when PhoneConstants.UseRMSDecorator is true and this field is non-null do the
		/// public methods route to it, most of them while holding a lock on it; otherwise they use
		/// StorageManager directly.
		/// </summary>
		private static RMSDecorator s_Decorator = null;

		/// <summary>
		/// Holds four slots. The static constructor fills slots 0 and 3 from PhoneConstants, and
		/// slots 1 and 2 keep the default 0.
		/// </summary>
		public static System.Int32[] CacheCategoryMaxCounts = new int[4];

		/// <summary>
		/// A category byte travels with the four-argument storeObject into
		/// StorageManager.storeCacheObject. UNKNOWN is the default that the three-argument overload
		/// and ddStoreObject pass.
		/// </summary>
		public static readonly byte CACHE_CATEGORY_UNKNOWN = 0;

		public static readonly byte CACHE_CATEGORY_MAPTILES = 1;

		public static readonly byte CACHE_CATEGORY_MAILMESSAGE = 2;

		public static readonly byte CACHE_CATEGORY_ICON = 3;

		public static readonly byte CACHE_CATEGORY_FLICKRIMAGES = 4;

		/// <summary>
		/// The runtime runs this before the first access to any static member, so the slot values
		/// are in place before init or any other call.
		/// </summary>
		static RmsManager()
		{
			bool useRMSDecorator = PhoneConstants.UseRMSDecorator;
			CacheCategoryMaxCounts[0] = PhoneConstants.RMS_CategoryMax_MapTiles;
			CacheCategoryMaxCounts[3] = PhoneConstants.RMS_CategoryMax_FlickrFullImages;
		}

		/// <summary>
		/// Compares the name against each PN_ constant in turn and returns that constant's fixed
		/// ID, for example "RS_TOKEN" gives 3 and "start.pn" gives 46. The IDs are not in name
		/// order, so each must stay unique and unchanged; changing one would point that name at a
		/// different protected record.
		/// </summary>
		private static int protectedName2ID(System.String nm)
		{
			if (PN_RALLALIN_HOST.Equals(nm))
				return 1;
			if (PN_UDP_URL.Equals(nm))
				return 2;
			if (PN_TOKEN.Equals(nm))
				return 3;
			if (PN_YID.Equals(nm))
				return 4;
			if (PN_IMEI.Equals(nm))
				return 5;
			if (PN_PROVISIONED.Equals(nm))
				return 6;
			if (PN_FTU_USERSCREENTEMP.Equals(nm))
				return 7;
			if (PN_FTU_FTUACCEPT.Equals(nm))
				return 8;
			if (PN_FTU_COUNTRY.Equals(nm))
				return 9;
			if (PN_LAST_SIGNIN_Q.Equals(nm))
				return 10;
			if (PN_ERASE_FS_STORE.Equals(nm))
				return 11;
			if (PN_PRESELECTED_HOST.Equals(nm))
				return 12;
			if (PN_CONFIGID.Equals(nm))
				return 13;
			if (PN_LAST_DAILY_CHECK.Equals(nm))
				return 14;
			if (PN_CLIENT_IS_LOGGED_IN.Equals(nm))
				return 15;
			if (PN_MSISDN_VERIFIED.Equals(nm))
				return 16;
			if (PN_PREVIOUS_APPVERSION.Equals(nm))
				return 17;
			if (PN_PHONE_VERIFIED.Equals(nm))
				return 18;
			if (PN_JAD_UNIQUE_ID.Equals(nm))
				return 19;
			if (PN_MAIL_ALERT.Equals(nm))
				return 21;
			if (PN_MAIL_PUSH.Equals(nm))
				return 22;
			// This name is tested before PN_MAIL_SERVICE and maps to 38, while PN_MAIL_SERVICE
			// keeps 20; the order of tests does not matter because every constant string is
			// distinct.
			if (PN_MAIL_ASK_FOR_CONFIRMATION.Equals(nm))
				return 38;
			if (PN_MAIL_SERVICE.Equals(nm))
				return 20;
			if (PN_UPGRADE_ACC_CNT.Equals(nm))
				return 23;
			if (PN_UPGRADE_ACC_START_CNT.Equals(nm))
				return 24;
			if (PN_FLICKR_SETS.Equals(nm))
				return 25;
			if (PN_FLICKR_CONTACTS.Equals(nm))
				return 26;
			if (PN_FLICKR_ACT_INTERVAL.Equals(nm))
				return 27;
			if (PN_FLICKR_USER_STATUS.Equals(nm))
				return 28;
			if (PN_FLICKR_UPLOADED_LIST.Equals(nm))
				return 29;
			if (PN_FLICKR_PP_LASTPOLL.Equals(nm))
				return 43;
			if (PN_ONLINECONNECTION_CONF.Equals(nm))
				return 30;
			if (PN_NIGHTTIMEOPTIMIZATION_CONF.Equals(nm))
				return 31;
			if (PN_UNITS_CONF.Equals(nm))
				return 32;
			if (PN_GPS_CONF.Equals(nm))
				return 39;
			if (PN_YHTTP_TOTAL_DATA_COUNTER.Equals(nm))
				return 33;
			if (PN_PIMPANEL.Equals(nm))
				return 34;
			if (PN_INLINEBROWSER.Equals(nm))
				return 35;
			if (PN_SEARCH_SAFE_SEARCH_SETTING.Equals(nm))
				return 36;
			if (PN_MY_CITY.Equals(nm))
				return 37;
			if (PN_STARTUP_TIME.Equals(nm))
				return 40;
			if (PN_LOCAL_PANEL.Equals(nm))
				return 41;
			if (PN_COUNTRY_TEXT.Equals(nm))
				return 42;
			if (PN_START_PANEL.Equals(nm))
				return 46;
			// Unknown names fall through to 0. A null name also lands here, because
			// string.Equals(null) returns false.
			return 0;
		}

		/// <summary>Initialize the RmsManager.</summary>
		/// <remarks>Initialize the RmsManager. Must be called once before you use the RmsManager.</remarks>
		public static void init(int maxUseRmsStorages, bool clean, bool cleanProtectedData, bool sendDTUsageInfo)
		{
			// On the decorator path the storage count and the usage-info flag are not used; only
			// the two clean flags reach the decorator.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					s_Decorator.init(clean, cleanProtectedData);
				}
				return;
			}
			// Erasing runs before StorageManager.init, so init opens storage after the data is
			// gone. cleanProtectedData on its own is enough to trigger the reset, and it is also
			// passed as the erase-protected flag.
			if (clean || cleanProtectedData)
				StorageManager.reset(cleanProtectedData, false);
			StorageManager.init(maxUseRmsStorages, sendDTUsageInfo);
		}

		/// <summary>Release resources.</summary>
		/// <remarks>Release resources. You should must call this method on exit of the application.</remarks>
		public static void close()
		{
			// The decorator closes under the lock and the method returns early; the StorageManager
			// path and its rethrow are skipped.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					s_Decorator.close();
				}
				return;
			}
			try
			{
				StorageManager.close();
			}
			catch (javax.microedition.rms.RecordStoreFullException rsfullex)
			{
				ERROR_PRINT("close()", rsfullex);
				throw new global::RuntimeException(rsfullex.Message);
			}
			catch (javax.microedition.rms.RecordStoreException rsex)
			{
				ERROR_PRINT("close()", rsex);
				throw new global::RuntimeException(rsex.Message);
			}
		}

		/// <summary>Can be called while idle, flushes, and cleans up if necessary.</summary>
		public static bool commitWhileIdle()
		{
			// With the decorator this always returns false, whatever the decorator did.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					s_Decorator.commitWhileIdle();
				}
				return false;
			}
			bool ret = false;
			try
			{
				// Storage is reopened first, then StorageManager.cleanUpOverhead runs. The method
				// returns true only when that cleanup reports true. Any record store exception is
				// logged and the result stays false.
				StorageManager.reOpen();
				if (StorageManager.cleanUpOverhead()) ret = true;
			}
			catch (javax.microedition.rms.RecordStoreFullException rsfullex)
			{
				DEBUG_PRINT(rsfullex.Message);
			}
			catch (javax.microedition.rms.RecordStoreException rsex)
			{
				DEBUG_PRINT(rsex.Message);
			}
			return ret;
		}

		/// <summary>re-initialize cached storages.</summary>
		public static bool reset(bool eraseProtectedData)
		{
			// Returns the decorator's own result while the lock is held.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.reset(eraseProtectedData);
				}
			}
			else
			{
				bool ret = false;
				try
				{
					// Erases storage, then reinitialises it with the storage count and usage flag
					// that StorageManager reports, so callers need not repeat the init arguments.
					// ret becomes true only when both steps finish without a record store
					// exception.
					StorageManager.reset(eraseProtectedData, false);
					StorageManager.init(StorageManager.getMaxUseRmsStorages(), StorageManager.isSendDTUsageInfo());
					ret = true;
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				return ret;
			}
		}

		/// <summary>Check if an object for the given name exists.</summary>
		/// <param name="name">the name of the object.</param>
		/// <param name="priority">
		/// RmsManager.PRIORITY_PROTECTED, or
		/// RmsManager.PRIORITY_ESSENTIAL.
		/// </param>
		public static bool hasObject(System.String name, int priority)
		{
			// The decorator path ignores priority and runs without taking the lock.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				return s_Decorator.hasObject(name);
			}
			bool ret;
			switch (priority)
			{
				case PRIORITY_PROTECTED:
				{
					try
					{
						// Any of the three caught store exceptions breaks out of the switch, so
						// the method falls through to its final return false. A failed lookup
						// therefore looks the same as a missing record.
						ret = StorageManager.hasProtectedObject(protectedName2ID(name));
					}
					catch (javax.microedition.rms.RecordStoreFullException)
					{
						break;
					}
					catch (javax.microedition.rms.RecordStoreNotFoundException)
					{
						break;
					}
					catch (javax.microedition.rms.RecordStoreException)
					{
						break;
					}
					return ret;
				}

				// ESSENTIAL and CONFIGURATION make the same hasDataObject call with the same name,
				// so the priority does not separate names between these two.
				case PRIORITY_ESSENTIAL:
				{
					return StorageManager.hasDataObject(name);
				}

				case PRIORITY_CONFIGURATION:
				{
					return StorageManager.hasDataObject(name);
				}

				// Both cached priorities check the same cache store by name.
				case PRIORITY_CACHED_OVERVIEW:
				{
					return StorageManager.hasCacheObject(name);
				}

				case PRIORITY_CACHED_DATA:
				{
					return StorageManager.hasCacheObject(name);
				}
			}
			return false;
		}

		/// <summary>Retrieves an object from an RMS storage.</summary>
		/// <param name="name">The name of the object.</param>
		/// <param name="priority">Priority of object</param>
		public static System.Object getObject(System.String name, int priority)
		{
			// The start time is taken before the decorator check, and the finally block records
			// the elapsed time for every exit: a decorator return, a store result, or a caught
			// exception.
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					return s_Decorator.getObject(name, priority);
				}
				System.Object res = null;
				try
				{
					switch (priority)
					{
						case PRIORITY_PROTECTED:
						{
							// A protected read made through this generic method is logged as a
							// warning before it is resolved through protectedName2ID.
							DEBUG_PRINT("WARNING: should use public API");
							res = StorageManager.getProtectedObject(protectedName2ID(name));
							break;
						}

						case PRIORITY_ESSENTIAL:
						{
							res = StorageManager.getDataObject(name);
							break;
						}

						case PRIORITY_CONFIGURATION:
						{
							res = StorageManager.getDataObject(name);
							break;
						}

						case PRIORITY_CACHED_OVERVIEW:
						{
							res = StorageManager.getCacheObject(name);
							break;
						}

						case PRIORITY_CACHED_DATA:
						{
							res = StorageManager.getCacheObject(name);
							break;
						}
					}
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				// res stays null when the priority matches no case or when a record store
				// exception was caught and logged.
				return res;
			}
			finally
			{
				DataTracking.recordRmsGetAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>
		/// Stores an object within the RmsManager and makes it persistent on the Phone.
		/// The stored object can later be retrieved using its name.
		/// </summary>
		/// <param name="name">The name under which the object is stored.</param>
		/// <param name="storable">The object to be stored, must be serializable.</param>
		/// <param name="priority">Priority of object</param>
		public static bool storeObject(System.String name, System.Object storable, int priority)
		{
			// Delegates with CACHE_CATEGORY_UNKNOWN, so a cached write through this overload
			// carries no specific category.
			return storeObject(name, storable, priority, CACHE_CATEGORY_UNKNOWN);
		}

		/// <summary>
		/// Stores an object within the RmsManager and makes it persistent on the Phone.
		/// The stored object can later be retrieved using its name.
		/// </summary>
		/// <param name="name">The name under which the object is stored.</param>
		/// <param name="storable">The object to be stored, must be serializable.</param>
		/// <param name="priority">Priority of object</param>
		/// <param name="cacheCategory">category of object</param>
		public static bool storeObject(System.String name, System.Object storable, int priority, byte cacheCategory)
		{
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						// The decorator takes the category before the priority, the reverse of
						// this method's parameter order.
						return s_Decorator.storeObject(name, storable, cacheCategory, priority);
					}
				}
				bool ret = false;
				bool isCache = false;
				try
				{
					switch (priority)
					{
						case PRIORITY_PROTECTED:
						{
							DEBUG_PRINT("WARNING: should use public API");
							StorageManager.storeProtectedObject(protectedName2ID(name), storable);
							break;
						}

						case PRIORITY_ESSENTIAL:
						{
							// ESSENTIAL and CONFIGURATION both write to the data store and differ
							// only in the numeric argument passed to storeDataObject.
							StorageManager.storeDataObject(name, storable, 0);
							break;
						}

						case PRIORITY_CONFIGURATION:
						{
							StorageManager.storeDataObject(name, storable, 4);
							break;
						}

						case PRIORITY_CACHED_OVERVIEW:
						{
							// isCache is set before the store call, so the catch block below can
							// tell a failed cache write from a failed write to any other store.
							isCache = true;
							StorageManager.storeCacheObject(name, storable, 2, cacheCategory);
							break;
						}

						case PRIORITY_CACHED_DATA:
						{
							isCache = true;
							StorageManager.storeCacheObject(name, storable, 1, cacheCategory);
							break;
						}
					}
					// Reached when the write raised no exception, and also when the priority
					// matched no case, so an unknown priority returns true.
					ret = true;
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
					// When the store is full, a cache write just returns false, but every other
					// priority throws SystemException naming the record. Other record store
					// exceptions return false for every priority.
					if (!isCache)
					{
						throw new global::System.SystemException("Can not store data " + name);
					}
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				return ret;
			}
			finally
			{
				DataTracking.recordRmsStoreAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>
		/// Stores an object within the RmsManager and makes it persistent on the Phone.
		/// The stored object can later be retrieved using its name.
		/// </summary>
		/// <param name="name">The name under which the object is stored.</param>
		/// <param name="storable">The object to be stored, must be serializable.</param>
		/// <param name="priority">Priority of object</param>
		/// <param name="memCached">whether to store it in memory</param>
		public static bool storeObject(System.String name, System.Object storable, int priority, bool memCached)
		{
			// memCached reaches the decorator only. On the StorageManager path it is ignored and
			// the three-argument overload runs, which has its own timing.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.storeObject(name, storable, CACHE_CATEGORY_UNKNOWN, priority, memCached);
				}
			}
			else
				return storeObject(name, storable, priority);
		}

		/// <summary>Deletes an object from an RMS storage.</summary>
		/// <param name="name">The name of the object.</param>
		/// <param name="priority">Priority of object</param>
		public static bool deleteObject(System.String name, int priority)
		{
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				// The decorator result is returned under the lock, and the finally block still
				// records the delete timing.
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						return s_Decorator.deleteObject(name, priority);
					}
				}
				bool ret = false;
				try
				{
					switch (priority)
					{
						case PRIORITY_PROTECTED:
						{
							DEBUG_PRINT("WARNING: should use public API");
							StorageManager.deleteProtectedObject(protectedName2ID(name));
							break;
						}

						case PRIORITY_ESSENTIAL:
						{
							StorageManager.deleteDataObject(name);
							break;
						}

						case PRIORITY_CONFIGURATION:
						{
							StorageManager.deleteDataObject(name);
							break;
						}

						case PRIORITY_CACHED_OVERVIEW:
						{
							StorageManager.deleteCacheObject(name);
							break;
						}

						case PRIORITY_CACHED_DATA:
						{
							StorageManager.deleteCacheObject(name);
							break;
						}
					}
					// ret becomes true whenever no record store exception was raised, including
					// for a priority that matched no case.
					ret = true;
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				return ret;
			}
			finally
			{
				DataTracking.recordRmsDeleteAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>Stores an object within the RmsManager and makes it persistent on the Phone.</summary>
		/// <param name="nameNotEncoded">The name under which the object is stored.(not hashed)</param>
		/// <param name="storable">The object to be stored, must be serializable.</param>
		public static bool ddStoreObject(System.String nameNotEncoded, System.Object storable)
		{
			// Writes to the cache store with the same arguments that PRIORITY_CACHED_DATA uses and
			// the UNKNOWN category. A full store only makes this return false; it never throws.
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						return s_Decorator.ddStoreObject(nameNotEncoded, storable);
					}
				}
				bool ret = false;
				try
				{
					StorageManager.storeCacheObject(nameNotEncoded, storable, 1, CACHE_CATEGORY_UNKNOWN);
					ret = true;
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				return ret;
			}
			finally
			{
				DataTracking.recordRmsStoreAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>
		/// Reads back what ddStoreObject wrote by looking the name up in the cache store. It
		/// returns null after a logged record store exception, and the read timing is recorded on
		/// every path.
		/// </summary>
		public static System.Object ddGetObject(System.String nameNotEncoded)
		{
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						return s_Decorator.ddGetObject(nameNotEncoded);
					}
				}
				try
				{
					return StorageManager.getCacheObject(nameNotEncoded);
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				return null;
			}
			finally
			{
				DataTracking.recordRmsGetAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>
		/// Resolves the name through protectedName2ID; an unmatched name reads ID 0. Every store
		/// exception, including a missing record store, is logged and gives null.
		/// </summary>
		public static System.Object getProtectedObject(System.String name)
		{
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						return s_Decorator.getProtectedObject(name);
					}
				}
				try
				{
					return StorageManager.getProtectedObject(protectedName2ID(name));
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreNotFoundException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
				return null;
			}
			finally
			{
				DataTracking.recordRmsGetAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>
		/// Failures are only logged, so the caller cannot tell whether the record was removed. The
		/// delete timing is recorded on every path, including the decorator return.
		/// </summary>
		public static void deleteProtectedObject(System.String name)
		{
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						s_Decorator.deleteProtectedObject(name);
					}
					return;
				}
				try
				{
					StorageManager.deleteProtectedObject(protectedName2ID(name));
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreNotFoundException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
			}
			finally
			{
				DataTracking.recordRmsDeleteAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>
		/// When the store is full, the record name is logged and SystemException is thrown, so the
		/// caller must handle it. A missing store or any other record store error is only logged
		/// and the method returns normally.
		/// </summary>
		public static void storeProtectedObject(System.String name, System.Object storable)
		{
			long startTime = javaNet.lang.System.currentTimeMillis();
			try
			{
				if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
				{
					lock (s_Decorator)
					{
						s_Decorator.storeProtectedObject(name, storable);
					}
					return;
				}
				try
				{
					StorageManager.storeProtectedObject(protectedName2ID(name), storable);
				}
				catch (javax.microedition.rms.RecordStoreFullException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
					DEBUG_PRINT("Cannot store public data: " + name);
					throw new global::System.SystemException("Cannot store public data");
				}
				catch (javax.microedition.rms.RecordStoreNotFoundException rsfullex)
				{
					DEBUG_PRINT(rsfullex.Message);
				}
				catch (javax.microedition.rms.RecordStoreException rsex)
				{
					DEBUG_PRINT(rsex.Message);
				}
			}
			finally
			{
				DataTracking.recordRmsStoreAccess(javaNet.lang.System.currentTimeMillis() - startTime);
			}
		}

		/// <summary>Reads a protected object without recording access statistics.</summary>
		/// <param name="name">object's name</param>
		public static System.Object getProtectedObjectBeforeInit(System.String name)
		{
			// The decorator has its own entry point for this read. Below it, the StorageManager
			// lookup matches getProtectedObject, so both return the same value for a name.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.getProtectedObjectBeforeInit(name);
				}
			}
			try
			{
				return StorageManager.getProtectedObject(protectedName2ID(name));
			}
			catch (javax.microedition.rms.RecordStoreFullException rsfullex)
			{
				DEBUG_PRINT(rsfullex.Message);
			}
			catch (javax.microedition.rms.RecordStoreNotFoundException rsfullex)
			{
				DEBUG_PRINT(rsfullex.Message);
			}
			catch (javax.microedition.rms.RecordStoreException rsex)
			{
				DEBUG_PRINT(rsex.Message);
			}
			return null;
		}

		/// <summary>
		/// Returns a text summary from whichever backend is active, read under the decorator lock
		/// when one is used.
		/// </summary>
		public static System.String getDebugStats()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.getDebugStats();
				}
			}
			else
				return StorageManager.getDebugStats();
		}

		/// <summary>
		/// The hit ratio, the access count and resetCacheStats all go to the same backend, so a
		/// reset clears the figures these two getters report.
		/// </summary>
		public static float getCacheHitRatio()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.getCacheHitRatio();
				}
			}
			else
				return StorageManager.getCacheHitRatio();
		}

		public static int getCacheAccessCount()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.getCacheAccessCount();
				}
			}
			else
				return StorageManager.getCacheAccessCount();
		}

		public static void resetCacheStats()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					s_Decorator.resetCacheStats();
				}
			}
			else
				StorageManager.resetCacheStats();
		}

		/// <summary>
		/// Storage used and available come from the active backend and are returned unchanged.
		/// </summary>
		public static int getStorageUsed()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.getStorageUsed();
				}
			}
			else
				return StorageManager.getStorageUsed();
		}

		public static int getStorageAvailable()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				lock (s_Decorator)
				{
					return s_Decorator.getStorageAvailable();
				}
			}
			else
				return StorageManager.getStorageAvailable();
		}

		/// <summary>
		/// With the decorator, flush and flushAll both map to commitWhileIdle without the lock, and
		/// its result is discarded.
		/// </summary>
		public static void flush()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				s_Decorator.commitWhileIdle();
				return;
			}
			// StorageManager.flush and flushAll are separate calls on this path, unlike the
			// decorator path where both collapse to one.
			StorageManager.flush();
		}

		public static void flushAll()
		{
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				s_Decorator.commitWhileIdle();
				return;
			}
			StorageManager.flushAll();
		}

		private static void DEBUG_PRINT(System.String message)
		{
			// Each message gets the class tag as a prefix, so log lines can be traced back to this
			// class.
			DebugHelper.log(1024, "[RmsManager] " + message);
		}

		private static void ERROR_PRINT(System.String message, global::System.Exception e)
		{
			// Unlike DEBUG_PRINT, this also passes the exception to the logger, so close()
			// failures keep their stack.
			DebugHelper.logError(1024, "[RmsManager] " + message, e);
		}

		public static void testDeleteObjects(bool deleteCache)
		{
			// On the decorator path this returns without deleting anything and without logging.
			if (PhoneConstants.UseRMSDecorator && s_Decorator != null)
			{
				return;
			}
			DEBUG_PRINT("testDeleteObjects with " + deleteCache);
			// Logs the flag and then has StorageManager delete objects, covering the cache only
			// when deleteCache is true.
			StorageManager.testDeleteObjects(deleteCache);
		}
	}
}
