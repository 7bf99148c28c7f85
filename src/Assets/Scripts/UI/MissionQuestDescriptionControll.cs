/*
 * Fills one quest row with a description text, a reward sprite taken from the given chest config,
 * and a checkmark that is visible only when succeeded is true.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
    public class MissionQuestDescriptionControll : MonoBehaviour
    {
        public Image RewardImage;
        public Image Checkmark;
        public Text Description;

        public void Init( MissionQuestType _type, ChestConfig _reward, bool succeeded)
        {
            Description.text = getDescriptionText(_type);
            Checkmark.gameObject.SetActive(succeeded);

            RewardImage.sprite = _reward.Image;

        }

        private string getDescriptionText(MissionQuestType _type)
        {

            string retVal = string.Empty;

            // Only the 100 % enemies quest type has text; every other type yields an empty
            // description.
            if (_type == MissionQuestType.Enemies_100_percent)
            {
                retVal = "Kill 100 % Enemies";
            }

            return retVal;
        }
    }
}
