/*
 * Holds a truce state and finish time read from a UJObject. For states 2 and 3, the finish time is
 * passed by reference to Util.MakeUpTime with 5, which may adjust it. Other states keep the value
 * as read.
 */
using SelveLix.Data;

    public class TruceData
    {
        private int state;
        private long finishTime;

        public void LoadFromUJObject(UJObject param)
        {
            state = param.GetInt("state");
            finishTime = param.GetLong("finish");
            switch (state) {
                case 2:
                case 3:
                    Util.MakeUpTime(ref finishTime, 5);
                    break;
            }
        }

        public long FinishTime
        {
            get
            {
                return finishTime;
            }
        }

        public int State
        {
            get
            {
                return state;
            }
        }
    }
