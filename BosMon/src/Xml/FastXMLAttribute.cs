/*
 * Immutable name and value pair; only code in the same assembly can create one, and afterwards
 * both are read-only.
 */
namespace BosMon.Xml {
    public class FastXMLAttribute {

        private string name;
        private string value;

        public string Name {
            get { return name; }
        }

        public string Value {
            get { return value; }
        }

        internal FastXMLAttribute(string name, string value)
        {

            this.name = name;
            this.value = value;

        }

    }
}
