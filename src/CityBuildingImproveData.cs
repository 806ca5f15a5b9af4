/*
 * Holds a city improvement's current level, optional next level, max-level flag, city state and a
 * time value, all read from a UJObject. When the state is CITY_STATE_UPGRADE, LoadFromUJObject
 * moves a time that is already behind UserManager.GetCurTime() forward, so the stored time is not
 * in the past at load.
 */
using SelveLix.Data;

    public class CityBuildingImproveData
    {
        public const int LFULL_LEVEL_NEXT = 0; //可继续提升
        public const int LFULL_LEVEL_MAX = 1; //不可继续提升
        public const int CITY_STATE_FREE = 1; //目前全国空闲，
        public const int CITY_STATE_UPGRADE = 2; //军机处使用中
        public const int LAST_TIME = 2;//后台时间误差修正

        private ImproveCurLevelData curLevel;
        private ImproveNextLevelData nextLevel;
        private int lFullLevel; //是否达到最高级
        private int cityState;
        private long tecTime;

        public void LoadFromUJObject(UJObject param)
        {
            curLevel = new ImproveCurLevelData();
            curLevel.LoadFromUJObject(param.GetUJObject("curdata"));
            UJObject nextObj = param.GetUJObject("nextobj");
            lFullLevel = param.GetInt("lfull");
            // NextLevel is replaced only when "nextobj" is present. Otherwise it stays null on a
            // new instance or keeps an earlier value.
            if (nextObj != null) {
                nextLevel = new ImproveNextLevelData();
                nextLevel.LoadFromUJObject(param.GetUJObject("nextobj"));
            }
            cityState = param.GetInt("ctstate");
            tecTime = param.GetLong("uftime");
            switch (cityState) {
                case CITY_STATE_FREE:
                    break;
                case CITY_STATE_UPGRADE:
                    // Example: a tecTime of 100 with a current time of 120 becomes 122, while a
                    // tecTime of 130 is kept. CITY_STATE_FREE and all other states leave the value
                    // as read.
                    if (tecTime < UserManager.GetCurTime()) {
                        tecTime = UserManager.GetCurTime() + LAST_TIME;
                    }
                    break;
            }
        }

        public ImproveCurLevelData CurLevel
        {
            get { return curLevel; }
        }

        public int LFullLevel
        {
            get { return lFullLevel; }
        }

        public ImproveNextLevelData NextLevel
        {
            get { return nextLevel; }
        }

        public long TecTime
        {
            get { return tecTime; }
            set { tecTime = value; }
        }

        public int CityState
        {
            get { return cityState; }
            set { cityState = value; }
        }

    }
