/*
 * Fills one reward table cell: assigning a reward description writes the rank range label and
 * shows or hides the hard and soft currency amounts.
 */
using TMPro;
using UnityEngine;
using Tacticsoft;
using UnityEngine.UI;
using Zenject;

public class ContestRewardEntry : TableViewCell, IContestRewardPanel {
    [SerializeField] private TextMeshProUGUI _rangeText;
    [SerializeField] private TextMeshProUGUI _hcAmount;
    [SerializeField] private TextMeshProUGUI _scAmount;

    private ContestRewardDescription _contestRewardData;
    public ContestRewardDescription ContestRewardData {
        get { return _contestRewardData; }
        set {
            _contestRewardData = value;
            UpdateEntry();
        }
    }

    private void UpdateEntry() {
        // Equal bounds show one rank; RankMin below RankMax shows a range, e.g. 4 and 8 give "4 ~
        // 8"; RankMin above RankMax is shown as open-ended, e.g. 9 and 0 give "9 +".
        if (_contestRewardData.RankMin == _contestRewardData.RankMax) {
            _rangeText.SetText(_contestRewardData.RankMin.ToString());
        }
        else if (_contestRewardData.RankMin <= _contestRewardData.RankMax) {
            _rangeText.SetText(string.Format("{0} ~ {1}", _contestRewardData.RankMin, _contestRewardData.RankMax));
        }
        else {
            _rangeText.SetText(string.Format("{0} +", _contestRewardData.RankMin));
        }

        // Negative amounts hide the label while zero is still shown; the text is set either way.
        _hcAmount.gameObject.SetActive((_contestRewardData.Reward.HardCurrency >= 0));
        _hcAmount.SetText(_contestRewardData.Reward.HardCurrency.ToString());
        _scAmount.gameObject.SetActive((_contestRewardData.Reward.SoftCurrency >= 0));
        _scAmount.SetText(_contestRewardData.Reward.SoftCurrency.ToString());

    }
}
