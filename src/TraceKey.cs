/*
 * Identifies a trace by a well and a recording, and orders keys by WellID first, then RecordingID,
 * so sorted keys group recordings under their well.
 */
using System;

namespace Robo2DataDisplay
{
    public class TraceKey : IComparable<TraceKey>
    {
        public int WellID {get; set;}
        public int RecordingID { get; set; }
        /// <summary>
        /// A parameterless key holds -1 in both fields, so it sorts before any key with
        /// non-negative IDs.
        /// </summary>
        public TraceKey()
        {
            this.WellID = -1;
            this.RecordingID = -1;
        }

        public TraceKey(int wellID, int recordingID)
        {
            this.WellID = wellID;
            this.RecordingID = recordingID;
        }

        public override string ToString()
        {
            return string.Format("WellID {0}, RecordingID: {1}", WellID, RecordingID);
        }

        /// <summary>
        /// other must not be null; for example, (2,5) against (2,7) gives -1, and (3,0) against
        /// (2,9) gives 1 because WellID decides before RecordingID.
        /// </summary>
        public int CompareTo(TraceKey other)
        {
            if (this.WellID < other.WellID)
            {
                return -1;
            }
            else if (this.WellID == other.WellID)
            {
                if (this.RecordingID < other.RecordingID)
                {
                    return -1;
                }
                else if (this.RecordingID == other.RecordingID)
                {
                    return 0;
                }
                else //(RecordingID > other.RecordingID)
                {
                    return 1;
                }
            }
            else //(WellID > other.WellID)
            {
                return 1;
            }
        }
    }
}
