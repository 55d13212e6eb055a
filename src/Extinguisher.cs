/*
 * Abstract extinguisher tool that holds an amount of agent, a power value, and whether it
 * generates pressure. The constructor sets a cyan line effect and the maximum amount, then calls
 * two virtual hooks so subclasses can load the starting amount and power. Every write to
 * ExtinguishantAmount raises StatusChanged, so observers see each change.
 */
using UnityEngine;
using Fragment.RescueMobile;

public abstract class Extinguisher : BaseTool
    {
        protected float extinguishantAmount;

        protected float _extinguishingPower; 
        public abstract bool ConsumeExtinguishant();

        private bool _doesGeneratePressure;

        protected float _maxAmountOfExtinguishant;

        /// <summary>
        /// The init hooks run inside the base constructor, before the subclass constructor body, so
        /// they can rely only on static data such as Config.
        /// </summary>
        protected Extinguisher(bool doesGeneratePressure, float maxAmountOfExtinguishant)
        {
            ExtinguishingEffect = new LineRendererEffect(Color.cyan, 0.1f, 0.6f);
            
            _doesGeneratePressure = doesGeneratePressure;

            _maxAmountOfExtinguishant = maxAmountOfExtinguishant;

            InitExtinguishantAmount();

            InitExtinguishingPower();
        }

        protected virtual void InitExtinguishantAmount()
        {
        }

        protected virtual void InitExtinguishingPower()
        {
        }

        /// <summary>
        /// An amount of zero or below counts as empty.
        /// </summary>
        public virtual bool HasExtinguishant
        {
            get { return ExtinguishantAmount > 0; }
        }

        /// <summary>
        /// Values are stored as given, without limits against zero or the maximum, and observers
        /// are notified even when the value does not change.
        /// </summary>
        public virtual float ExtinguishantAmount
        {
            get
            {
                return extinguishantAmount;
            }
            set
            {
                extinguishantAmount = value;
                OnStatusChanged();
            }
        }

        public virtual float ExtinguishingPower
        {
            get { return _extinguishingPower; }
            protected set { _extinguishingPower = value; }
        }

        public virtual float SplashRange
        {
            get { return 10; }
        }

        /// <summary>
        /// Default range for extinguishers; PortableExtinguisher overrides it to 6.
        /// </summary>
        public override float Range
        {
            get
            {
                return 5;
            }
        }

        public ILineEffect ExtinguishingEffect
	    {
            get;
            protected set;
	    }

        public float MaxAmountOfExtinguishant
        {
            get { return _maxAmountOfExtinguishant;  }
        }

        public virtual bool DoesGeneratePressure
        {
            get
            {
                return _doesGeneratePressure;
            }
        }
    }
