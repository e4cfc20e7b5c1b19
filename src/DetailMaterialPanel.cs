/*
 * Shows one material's details and lets the player choose a quantity, from 0 up to the owned
 * amount, to extract or sell. UpdateData must run first: it stores the material, the maximum and
 * the two callbacks that the Extract and Sell buttons call with the material id and the chosen
 * quantity. The slider and the text field stay in step through the QuantityNeed property. Its
 * setter also rewrites the field and the coin label, which shows quantity times price.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DetailMaterialPanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI materialName;
    [SerializeField]
    private TextMeshProUGUI kindMaterial;
    [SerializeField]
    private TextMeshProUGUI quantityMaterial;
    [SerializeField]
    private TextMeshProUGUI refundCoin;
    [SerializeField]
    private TMP_InputField quantityInput;
    [SerializeField]
    private TextMeshProUGUI quantityDemand;
    [SerializeField]
    private Image iconMaterial;
    [SerializeField]
    private ButtonBase btnExtract;
    [SerializeField]
    private ButtonBase btnSell;

    [SerializeField]
    private ButtonBase bClose;
    [SerializeField]
    private Slider slider;
    System.Action<string, int> acExtract;
    System.Action<string, int> acSell;
    private int quantityNeed;
    private int maxQuantity;

    /// <summary>
    /// The setter reads materialInfo.Price, so it must not run before a material is set. Every
    /// assignment also rewrites the input text. Example: 3 units at price 20 show 60.
    /// </summary>
    private int QuantityNeed { get { return quantityNeed; } set 
        {
            quantityNeed = value;
            quantityInput.text = quantityNeed.ToString();
            refundCoin.text = ((value) * materialInfo.Price).ToString(); }
    }
    MaterialInfor materialInfo;

    private void Awake()
    {
        //subscribtion
        AssignEventButton();
    }

    private void OnEnable()
    {
        // If the slider was not already at 0, this fires ValueChangeCheck, which resets the
        // quantity to 0 each time the panel is enabled.
        slider.value = 0;
    }

    private void AssignEventButton()
    {
        btnExtract.onClick.AddListener(() =>
        {
            acExtract.Invoke(materialInfo.Id, QuantityNeed);
        });
        
        btnSell.onClick.AddListener(() =>
        {
            acSell.Invoke(materialInfo.Id, QuantityNeed);
        });
        // Each typed char goes through ValidateQuantityDemand. The slider is then moved to
        // quantity divided by max, which in turn fires ValueChangeCheck.
        quantityInput.onValidateInput = (string text, int charIndex, char added) =>
        {
            var result = ValidateQuantityDemand(text, added);
            slider.value = (float)QuantityNeed / maxQuantity;
            return result;
        };

        quantityInput.onValueChanged.AddListener((string text) =>
        {
            // Deleting chars skips onValidateInput, so the quantity is re-read from the text here.
            int typed;
            // Text that fails to parse, such as an empty field, counts as 0.
            int.TryParse(text, out typed);
            if (typed != quantityNeed)
            {
                quantityNeed = typed;
                refundCoin.text = (quantityNeed * materialInfo.Price).ToString();
            }
        });

        bClose.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });

        slider.onValueChanged.AddListener((float value) =>
        {
            ValueChangeCheck();
        });
    }

    public void SetValueInTutorial()
    {
        // Moving the slider to 1 selects the full owned quantity through ValueChangeCheck.
        slider.value = 1;
    }

    void ValueChangeCheck()
    {
        // The slider position maps to a quantity rounded up. With max 7 and the slider at 0.5, 3.5
        // becomes 4, and with a max of at least 1 any slider value above 0 gives at least 1.
        QuantityNeed = Mathf.CeilToInt(maxQuantity * slider.value);
        quantityInput.text = (QuantityNeed).ToString();
    }

    /// <summary>
    /// Always rejects the typed char by returning '\0', so the shown text comes only from the
    /// QuantityNeed setter. The char is appended at the end whatever the caret position. Example
    /// with max 100: "12" plus '5' gives "125", clamped to 100; "0" plus '5' gives "05", which
    /// parses to 5 and is written back as "5"; a '-' makes the text non-numeric, so the quantity
    /// drops to 0.
    /// </summary>
    char ValidateQuantityDemand(string text, char added)
    {
        //validate the newly entered char after the new char is added to the text
        Debug.Log("OnValidate");
        // If the current text already holds a non-digit, nothing is changed.
        for (int kI = 0; kI < text.Length; kI++)
        {
            int formatNum = text[kI] - '0';
            if (0 > formatNum || formatNum > 9) return '\0';
        }

        bool number = true;
        text += added;
        foreach (char c in text)
        {
            int formatNum = c - '0';
            if (0 > formatNum || formatNum > 9)
            {
                number = false;
                break;
            }
        }
        QuantityNeed = number ? int.Parse(text) : 0;
        if (QuantityNeed <= 0)
        {
            QuantityNeed = 0;
            quantityInput.text = (QuantityNeed).ToString();
            return '\0';
        }
        else if (QuantityNeed > maxQuantity)
        {
            Debug.LogFormat("Exceed {0} Max {1}", QuantityNeed, maxQuantity);
            QuantityNeed = maxQuantity;
            quantityInput.text = (QuantityNeed).ToString();
            return '\0';
        }
        return '\0';
    }
    public void UpdateData(MaterialInfor infor, int quantity, System.Action<string, int> onExtract, System.Action<string, int> onSell)
    {
        this.materialInfo = infor;
        // Reset before the null check, so a null material still clears the quantity. The field is
        // cleared directly here; the labels are reset through the property once infor is known.
        quantityNeed = 0;
        if (this.materialInfo == null)
            return;
        QuantityNeed = 0;
        this.acExtract = onExtract;
        this.acSell = onSell;
        // Activating an inactive panel runs OnEnable, which resets the slider.
        gameObject.SetActive(true);

        quantityInput.text = "0";
        materialName.text = infor.Name;
        iconMaterial.sprite = Global.Instance.SpriteCache.GetDropItemIcon(infor.Id);
        iconMaterial.GetComponent<FitSizeTool>().OnFitSize();
        Utilities.SetMaterialType(kindMaterial, infor);
        // The maximum is set only after the resets above, and from here on it bounds both the
        // slider and the typed input.
        this.maxQuantity = quantity;
        quantityMaterial.text = "x" + this.maxQuantity;
        quantityDemand.text = QuantityNeed.ToString();
    }
}
