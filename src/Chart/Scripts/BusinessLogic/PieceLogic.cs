/*
 * Backs the UI row of one chart piece. It holds the piece's numeric Value, Name and Color, and
 * keeps the name and value input fields, the color indicator and the shape image in step with
 * them. Setter methods lay these parts out by position, rotation, size and fill. Init fills
 * everything while _onCreation is raised, so setup fires no change events. Afterwards,
 * OnValueChanged parses typed text into Value, rewrites the field, and raises ValueChanged along
 * with the global save request. Click handlers forward to OpenContainerTriggered and
 * ActivePieceChanged, so listeners can track which piece is being edited.
 */
using Chart.Scripts.Helpers;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Chart.Scripts.BusinessLogic
{
    public class PieceLogic : MonoBehaviour
    {
        #region Delegates

        /// <summary>
        /// Handlers receive the piece itself, so one listener shared by many pieces can tell which
        /// one became active.
        /// </summary>
        public delegate void ActivePieceChangeEventHandler(PieceLogic pieceLogic);

        public delegate void OpenColorContainerEventHandler();

        public delegate void ValueChangedEventHandler();

        #endregion
        [HideInInspector]
        public double Value { get; set; }
        [HideInInspector]
        private Color _color;
        /// <summary>
        /// Setting the color also recolors both colorIndicator and shapeIndicator, but only when
        /// colorIndicator is assigned; otherwise only the stored color changes.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                if (colorIndicator != null)
                {
                    colorIndicator.color = _color;
                    shapeIndicator.color = _color;
                }
            }
        }

        [SerializeField]
        private Image shapeIndicator;

        [SerializeField]
        private InputField nameInput;

        [SerializeField]
        private InputField valueInput;

        [SerializeField]
        private Button deleteButton;

        [SerializeField]
        private Image colorIndicator;
        private int deger;
        [HideInInspector]
        public string Name { get; set; }
        /// <summary>
        /// Starts true and is raised again throughout Init, so OnValueChanged updates Value without
        /// raising events until Init has finished.
        /// </summary>
        private bool _onCreation = true;

        public event ValueChangedEventHandler ValueChanged;

        public event OpenColorContainerEventHandler OpenContainerTriggered;

        public event ActivePieceChangeEventHandler ActivePieceChanged;

        #region Public Methods


        public Image GetShapeIndicator()
        {
            return shapeIndicator;
        }

        public InputField GetNameInput()
        {
            return nameInput;
        }

        public InputField GetValueInput()
        {
            return valueInput;
        }

        /// <summary>
        /// Parses the value field by keeping only digits, '-' and ','. A leading '-' sets the sign
        /// and the first comma becomes the decimal point. Example: "-1.234,5" filters to "-1234,5",
        /// so the sign is -1. The comma sits at index 4 of "1234,5", the digits become "12345",
        /// they are rebuilt as "1234.5", and Value is -1234.5.
        /// </summary>
        public void OnValueChanged()
        {
            double parsedValue = 0;
            var inputValue = valueInput.text;
            int virguldecindex = 0;
            int negativmu = 1;
            string[] degerarr = new string[2];
            // Every other character is dropped, including '.', so a period never acts as a decimal
            // separator here.
            inputValue = Regex.Replace(inputValue, "[^0-9\\-\\,]", "");
            if (!string.IsNullOrEmpty(inputValue))
            {
                // Only the first character decides the sign, and every '-' is removed afterwards,
                // so "5-3" reads as 53.
                if (inputValue[0]=='-')
                {
                    negativmu = -1;
                }
                else
                {
                    negativmu = 1;
                }
                inputValue = inputValue.Replace("-", "");
                if (inputValue.Contains(","))
                {
                    // Records the index of the first comma and removes all commas, so later commas
                    // simply vanish: "1,2,3" gives index 1 and digits "123", which is read as
                    // 1.23.
                    for (int i = 0; i < inputValue.Length; i++)
                    {
                        if (inputValue[i]==',')
                        {
                            if (virguldecindex==0)
                            {
                                virguldecindex = i;
                                Debug.Log((virguldecindex.ToString() + "virgul indec"));
                            }
                            inputValue = inputValue.Replace(",", "");

                        }

                    }


                }

                // Input with no digits left, such as "-" or ",", returns here and leaves Value
                // unchanged.
                if (string.IsNullOrEmpty(inputValue))
                {
                    return;
                }
               
                // Index 0 means no comma was recorded, so the whole digit string is parsed as a
                // whole number.
                if (virguldecindex==0)
                {
                    degerarr[0] = inputValue.Substring(virguldecindex);
                    degerarr[1] = "0";
                }
                else
                {
                    degerarr[0] = inputValue.Substring(0, virguldecindex);
                    degerarr[1] = inputValue.Substring(virguldecindex);
                    degerarr[0] += "."+ degerarr[1];
                }
                // The rebuilt string puts '.' before the decimals and is parsed with the invariant
                // culture.
                parsedValue = double.Parse(degerarr[0], CultureInfo.InvariantCulture);

                Value = negativmu*parsedValue;

                // What the user typed is replaced by ChartHelper's formatting of the parsed Value.
                valueInput.text = ChartHelper.SetValueTextTousandRefactor(Value);

                // Listeners and the save request are notified only after Init has completed.
                if (!_onCreation)
                {
                    ValueChanged?.Invoke();
                    EventManager.OnSaveRequiredOperation?.Invoke();
                }
            }
        }
        
        /// <summary>
        /// An empty name is ignored and the previous Name is kept, but a save is requested either
        /// way.
        /// </summary>
        public void OnNameChanged()
        {
            if (!string.IsNullOrEmpty(nameInput.text))
            {
                Name = nameInput.text;
            }
            EventManager.OnSaveRequiredOperation?.Invoke();
        }

        /// <summary>
        /// The bool parameter shadows the Value property. It is stored in ChartHelper's static
        /// field before ActivePieceChanged is raised, so handlers run after it is set.
        /// </summary>
        public void OnPieceClicked(bool Value)
        {
            ChartHelper.nameInputOrValueInput = Value;
            ActivePieceChanged?.Invoke(this);
        }
        

        /// <summary>
        /// Raises the container request first, then announces this piece as the active one.
        /// </summary>
        public void OnColorIndicatorClicked()
        {
            OpenContainerTriggered?.Invoke();
            ActivePieceChanged?.Invoke(this);
        }

        public void SetPosition(Vector2 position)
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition = position;
        }

        /// <summary>
        /// Chooses the pivot from the target point: a y above 150 gives pivot y 0, a y below -150
        /// gives 1, and anything else gives 0.5. A negative x gives pivot x 1 with right-aligned
        /// text; otherwise pivot x is 0 with left-aligned text. Example: (-200, 180) yields pivot
        /// (1, 0) with right alignment.
        /// </summary>
        public void SetNameInputPosition(Vector2 position)
        {
            RectTransform nameInputTranform = nameInput.GetComponent<RectTransform>();
            float pivotValue = .5f;
            if (position.y > 150)
                pivotValue = 0f;
            else if (position.y < -150)
                pivotValue = 1;
            if (position.x < 0)
            {
               nameInputTranform.SetPivot(new Vector2(1f, pivotValue));
                nameInput.textComponent.alignment = TextAnchor.MiddleRight;
            }
            else
            {
                nameInputTranform.SetPivot(new Vector2(0, pivotValue));
                nameInput.textComponent.alignment = TextAnchor.MiddleLeft;

            }
            nameInputTranform.anchoredPosition = position;
        }

        /// <summary>
        /// Initializes value, name, color and interactivity of the pieceLogic
        /// </summary>
        public void Init(double value, string pieceName, Color color, bool interactable)
        {
            // Raising _onCreation around the setup keeps any OnValueChanged run during it from
            // raising events or requesting a save.
            _onCreation = true;
            Value = value;
            Name = pieceName;
            // Assigned through the property so that both indicators are recolored too.
            Color = color;
            valueInput.text = ChartHelper.SetValueTextTousandRefactor(Value);
            nameInput.text = Name;

            SetInteractivity(interactable);
            _onCreation = false;
        }

        public void SetDeleteButtonPosition(Vector2 position)
        {
            deleteButton.GetComponent<RectTransform>().anchoredPosition = position;
        }

        public void SetColorIndicatorPosition(Vector2 position)
        {
            colorIndicator.GetComponent<RectTransform>().anchoredPosition = position;
        }

        public void SetValueInputPosition(Vector2 position)
        {
            valueInput.GetComponent<RectTransform>().anchoredPosition = position;
        }

        public void SetValueInputRotation(float rotation)
        {
            // Sets the world z rotation in degrees and zeroes any x or y rotation.
            valueInput.GetComponent<RectTransform>().eulerAngles = new Vector3(0, 0, rotation);
        }

        public void SetShapePosition(Vector2 position)
        {
            shapeIndicator.rectTransform.anchoredPosition = position;
        }

        public void SetShapeRotation(float angle)
        {
            // Rotates the shape about the z axis by the given degrees, in world space.
            shapeIndicator.GetComponent<RectTransform>().rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        public void SetWidth(float width)
        {
            RectTransform transform = gameObject.GetComponent<RectTransform>();
            // Changes only the root width and keeps the current height.
            transform.sizeDelta = new Vector2(width, transform.sizeDelta.y);
        }

        public void SetWidthShape(float widthMultiplier)
        {
            shapeIndicator.rectTransform.localScale = new Vector2(widthMultiplier, shapeIndicator.rectTransform.localScale.y);
        }

        /// <summary>
        /// Adds the offset to the current local position, so repeated calls accumulate rather than
        /// set an absolute height.
        /// </summary>
        public void SetYAltitude(float offset)
        {
            RectTransform gameObject = shapeIndicator.rectTransform;
            gameObject.localPosition += new Vector3(0, offset);
        }

        public void SetHeight(float height)
        {
            RectTransform transform = shapeIndicator.rectTransform;
            // Changes only the shape's height and keeps its width.
            transform.sizeDelta = new Vector2(transform.sizeDelta.x, height);
        }

        /// <summary>
        /// Sets the shapeIndicator's amount which represents a section
        /// for doughnuts
        /// </summary>
        public void SetSliceAmount(float amount)
        {
            // Unity clamps fillAmount to the range 0 to 1, and it has a visible effect only when
            // the Image type is Filled.
            shapeIndicator.fillAmount = amount;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Changes visibility of color and deleteButton and
        /// changes interactivity of valueInput and nameInput
        /// </summary>
        private void SetInteractivity(bool interactable)
        {

            valueInput.interactable = interactable;
            nameInput.interactable = interactable;

            deleteButton.gameObject.SetActive(interactable);
            colorIndicator.gameObject.SetActive(interactable);
        }

        #endregion
    }

}
