/*
 * An enumeration over a record store that keeps no state. Both has-element checks and
 * isKeptUpdated return false, record fetches return null, and id and count queries return 0.
 * keepUpdated, rebuild, reset and destroy do nothing, so a loop on hasNextElement never runs.
 */
namespace javax.microedition.rms
{
    public class RecordEnumeration
    {
        public bool hasNextElement()
        {
            return false;
        }

        public bool hasPreviousElement()
        {
            return false;
        }

        public bool isKeptUpdated()
        {
            return false;
        }

        public void keepUpdated(bool keepUpdated)
        {
        }

        public byte[] nextRecord()
        {
            return null;
        }

        public int nextRecordId()
        {
            return 0;
        }

        public int numRecords()
        {
            return 0;
        }

        public byte[] previousRecord()
        {
            return null;
        }

        public int previousRecordId()
        {
            return 0;
        }

        public void rebuild()
        {
        }

        public void reset()
        {
        }

        public void destroy()
        {
        }
    }
}
