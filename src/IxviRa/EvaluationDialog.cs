using UnityEngine;
using UnityEngine.UI;

namespace IxviRa
{
    public class EvaluationDialog : Dialog
    {
        public Image[] RateStarts;
        public Color DefaultRateStartColor;
        public Color LightRateStartColor;
        public string iOSAppID;
        private int GiveStarsCount;
        void Start()
        {
        }

        public void OnClickStar(int index)
        {
            GiveStarsCount = index + 1;
            foreach (Image rateStart in RateStarts)
                rateStart.color = DefaultRateStartColor;

            for (int i = 0; i <= index; i++)
                RateStarts[i].color = LightRateStartColor;
        }

        public void Submit()
        {
            if (GiveStarsCount >= 5)
            {
                Rate();
            }
            this.setDialogVisiable(false);
        }

        private void Rate()
        {
            string uri = string.Empty;
#if UNITY_ANDROID
            uri = "https://www.taptap.com/app/APP_ID";
#elif UNITY_IOS
            uri = "itms-apps://itunes.apple.com/app/id" + iOSAppID + "?action=write-review";
#endif

            Application.OpenURL(uri);
        }
    }
}
