// Stand-in for the DeltaDNA SDK's event builders: GameEvent, Params and Product keep their parameters in a dictionary.
using System.Collections.Generic;

namespace DeltaDNA
{
    public class Params
    {
        protected readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public Params AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }
    }

    public class GameEvent
    {
        private readonly Params _params = new Params();

        public string Name { get; private set; }

        public GameEvent(string name)
        {
            Name = name;
        }

        public GameEvent AddParam(string key, object value)
        {
            _params.AddParam(key, value);
            return this;
        }
    }

    public class Product<T> : Params where T : Product<T>
    {
        /// <summary>ISO 4217 currencies whose minor unit is not the usual hundredth.</summary>
        private static readonly Dictionary<string, int> _minorUnits = new Dictionary<string, int>
        {
            { "BIF", 0 }, { "CLP", 0 }, { "DJF", 0 }, { "GNF", 0 }, { "ISK", 0 }, { "JPY", 0 }, { "KMF", 0 },
            { "KRW", 0 }, { "PYG", 0 }, { "RWF", 0 }, { "UGX", 0 }, { "UYI", 0 }, { "VND", 0 }, { "VUV", 0 },
            { "XAF", 0 }, { "XOF", 0 }, { "XPF", 0 },
            { "BHD", 3 }, { "IQD", 3 }, { "JOD", 3 }, { "KWD", 3 }, { "LYD", 3 }, { "OMR", 3 }, { "TND", 3 },
            { "CLF", 4 }, { "UYW", 4 }
        };

        public T SetRealCurrency(string type, int amount)
        {
            parameters["realCurrency"] = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
            return (T)this;
        }

        public T AddVirtualCurrency(string name, string type, int amount)
        {
            List<object> list = ListOf("virtualCurrencies");
            list.Add(new Dictionary<string, object>
            {
                { "virtualCurrency", new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } } }
            });
            return (T)this;
        }

        public T AddItem(string name, string type, int amount)
        {
            List<object> list = ListOf("items");
            list.Add(new Dictionary<string, object>
            {
                { "item", new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } } }
            });
            return (T)this;
        }

        /// <summary>
        /// A real-currency amount in the currency's minor units (4.99 USD gives 499, 500 JPY gives 500);
        /// the fraction below the minor unit is cut off. An empty or malformed code gives 0.
        /// </summary>
        public static int ConvertCurrency(string code, decimal value)
        {
            if (string.IsNullOrEmpty(code) || code.Length != 3)
            {
                return 0;
            }
            int units;
            if (!_minorUnits.TryGetValue(code.ToUpperInvariant(), out units))
            {
                units = 2;
            }
            decimal factor = 1m;
            for (int i = 0; i < units; i++)
            {
                factor *= 10m;
            }
            return decimal.ToInt32(value * factor);
        }

        private List<object> ListOf(string key)
        {
            object list;
            if (!parameters.TryGetValue(key, out list))
            {
                list = new List<object>();
                parameters[key] = list;
            }
            return (List<object>)list;
        }
    }

    public class Product : Product<Product>
    {
    }
}
