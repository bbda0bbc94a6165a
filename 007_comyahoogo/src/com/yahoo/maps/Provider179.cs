/*
 * Wraps a javax.microedition.location provider in a lazily created singleton that receives its
 * callbacks, copies each valid fix into the shared LocationData and fans updates and state changes
 * out to registered ProviderListener objects. init obtains the provider and attaches a listener;
 * removing the last listener or calling Stop releases it. init, Stop and the location callbacks
 * return early unless PhoneConstants.SupportsGPS and LocalManager.useGPS() are both true.
 */
using System;
using com.yahoo.go.util;
using com.yahoo.go.app;
using javax.microedition.location;
using javaNet.util;

namespace com.yahoo.maps
{
	public class Provider179 : LocationListener
	{
		internal const int MBOOSTER_MAX_INSTANCES = 1;
		
		/// <summary>
		/// Passed to setLocationListener: a 1-second interval, with -1 for timeout and maximum age
		/// asking the implementation for its defaults.
		/// </summary>
		private const int INTERVAL = 1;

		private const int TIMEOUT = -1;

		private const int MAXAGE = -1;

		private static Provider179 provider = null;

		private LocationProvider lp;
		
		private QualifiedCoordinates qualiCoord;

		private LocationData ld;
		
		private Vector providerListeners = new Vector();

		private System.Object providerListenersLock = new System.Object();

		/// <summary>
		/// Set when init registers this object as listener; Stop and a failed lookup clear it.
		/// </summary>
		private bool registered = false;

		private Provider179()
		{
			ld = LocationData.getInstance();
		}

		/// <summary>
		///  Singleton
		/// </summary>
		public static Provider179 getInstance()
		{
			if (provider == null)
			{
				provider = new Provider179();
			}
			return provider;
		}

		/// <summary>
		/// For GPS detection
		/// </summary>
		public virtual bool IsDeviceAttached()
		{			
			return lp != null && lp.getState() != LocationProvider.OUT_OF_SERVICE;
		}

		public virtual bool init(ProviderListener pl)
		{
			if (PhoneConstants.SupportsGPS && LocalManager.useGPS())
			{
				try
				{
					// A new provider is looked up when none is held or the listener was never
					// registered; otherwise init only attaches pl.
					if (lp == null || !registered)
					{
						Criteria crit = new Criteria();
						crit.setHorizontalAccuracy(Criteria.NO_REQUIREMENT);
						crit.setVerticalAccuracy(Criteria.NO_REQUIREMENT);
						crit.setPreferredResponseTime(2000);
						crit.setPreferredPowerConsumption(Criteria.NO_REQUIREMENT);
						crit.setCostAllowed(false);
						crit.setSpeedAndCourseRequired(true);
						crit.setAltitudeRequired(true);
						crit.setAddressInfoRequired(false);
						lp = LocationProvider.getInstance(crit);
						if (lp != null)
						{
							lp.setLocationListener(this, INTERVAL, TIMEOUT, MAXAGE);
							registered = true;
						}
						else
						{
							registered = false;
							if (pl != null)
							{
								pl.stateChanged(LocationData.OUT_OF_SERVICE);
							}
						}
					}
				}
				catch (System.Exception)
				{
					lp = null;
					if (pl != null)
					{
						pl.stateChanged(LocationData.OUT_OF_SERVICE);
					}
				}

				if (pl != null)
				{
					attachNewLinster(pl);
				}
			}

			return lp == null ? false : true;
		}

		public virtual void Stop()
		{
			if (PhoneConstants.SupportsGPS)
			{
				if (!LocalManager.useGPS())
				{
					return;
				}
			}
			else
			{
				return;
			}

			if (lp != null)
			{
				lp.setLocationListener(null, INTERVAL, TIMEOUT, MAXAGE);
				registered = false;
				lp.reset();
			}

			lp = null;
			// Clearing the static instance makes the next getInstance build a fresh object with no
			// listeners; the state becomes OUT_OF_SERVICE without notifying anyone.
			provider = null;
			if (ld != null)
			{
				ld.setState(LocationData.OUT_OF_SERVICE);
			}
		}
		
		public virtual void attachNewLinster(ProviderListener pl)
		{
			bool found = false;
			lock(providerListenersLock)
			{
				// Reference comparison keeps one entry per listener object.
				for(int i = 0; i < providerListeners.size(); i++)
				{
					if(pl == providerListeners.elementAt(i))
					{
						found = true;
						break;
					}
				}
				if(!found)
				{
					providerListeners.addElement(pl);
				}
			}
			
			// The listener is told at once, outside the lock, whether a provider is held.
			if (lp != null)
			{
				pl.providerDetected();
			}
			else
			{
				pl.stateChanged(LocationData.OUT_OF_SERVICE);
			}
		}

		public virtual void deregister(ProviderListener pl)
		{
			lock(providerListenersLock)
			{
				providerListeners.removeElement(pl);
				// Removing the last listener detaches and drops the provider; since lp is then
				// null, init looks up a new one.
				if(providerListeners.size() == 0)
				{
					if(lp != null)
					{
						lp.setLocationListener(null, INTERVAL, TIMEOUT, MAXAGE);
						lp.reset();
					} 
					lp = null;			
				}
			}
		}

		/// <summary>
		/// We check the validity of the location by called internal function.
		/// </summary>
		public virtual bool isValidLocation(Location loc)
		{
			if (PhoneConstants.SupportsGPS)
			{
				if (!LocalManager.useGPS())
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return loc == null || !loc.isValid() ? false : true;
		}

		public virtual void locationUpdated(LocationProvider p, Location loc)
		{
			if (PhoneConstants.SupportsGPS)
			{
				if (!LocalManager.useGPS())
				{
					return;
				}
			}
			else
			{
				return;
			}

			lock(providerListenersLock)
			{
				// A valid fix is copied into the shared LocationData, its coordinates are kept for
				// getAccuracy, and the state is set to AVAILABLE before listeners run.
				if (isValidLocation(loc))
				{
					qualiCoord = loc.getQualifiedCoordinates();
					ld.setAltitude(qualiCoord.getAltitude());
					ld.setLatitude(qualiCoord.getLatitude());
					ld.setLongitude(qualiCoord.getLongitude());
					ld.setSpeed(loc.getSpeed());
					ld.setCourse(loc.getCourse());
					ld.setTimeStamp(loc.getTimestamp());
					ld.setState(LocationData.AVAILABLE);

					int i = providerListeners.size();
					// Listeners run from last to first: with 3 entries, indexes 2, 1, 0. The lock
					// is re-entrant, so a listener may deregister itself here without shifting
					// entries still to visit.
					while(i-- > 0)
					{
						((ProviderListener)(object)providerListeners.elementAt(i)).validLocationUpdated(ld);
					}
				}
				else // the location is not valid
				{
					int j = providerListeners.size();
					while(j-- > 0)
					{
						((ProviderListener)(object)providerListeners.elementAt(j)).invaildLocationUpdated();
					}
				}
			}
		}

		public virtual void providerStateChanged(LocationProvider p, int state)
		{
			if (PhoneConstants.SupportsGPS)
			{
				if (!LocalManager.useGPS())
				{
					return;
				}
			}
			else
			{
				return;
			}

			switch (state)
			{
				case LocationProvider.OUT_OF_SERVICE:
					ld.setState(LocationData.OUT_OF_SERVICE);
					if (lp != null)
					{
						lp.setLocationListener(null, INTERVAL, TIMEOUT, MAXAGE);
						lp.reset();
					}
					lp = null;
					break;
				case LocationProvider.TEMPORARILY_UNAVAILABLE:
					ld.setState(LocationData.TEMPORARILY_UNAVAILABLE);
					break;
				// AVAILABLE leaves the stored state unchanged; it becomes Available only when a
				// valid fix arrives.
				case LocationProvider.AVAILABLE:
					break;
				default:
					ld.setState(LocationData.UNKNOWN);
					break;
			}
			
			// Every listener then receives the resulting state string, in list order.
			lock(providerListenersLock)
			{
				for (int i = 0; i < providerListeners.size(); i++)
				{
					((ProviderListener)(object)providerListeners.elementAt(i)).stateChanged(ld.getState());
				}
			}
		}

		public virtual string getReadableCoord(double coord)
		{
			return Coordinates.convert(coord, Coordinates.DD_MM_SS);
		}

		public virtual float getAccuracy()
		{
			// Horizontal accuracy of the last valid fix, or 0 before any.
			if (qualiCoord != null)
			{
				return qualiCoord.getHorizontalAccuracy();
			}
			return 0f;
		}
	}
}
