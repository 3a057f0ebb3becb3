using System.Windows;

namespace VALSAVIK
{
    /// <summary>
    /// Pairs the interface element that raised an event with a text payload, so one shared handler
    /// can tell which element fired and act on its data.
    /// </summary>
    public class MyEventHandler
    {
        /*
         * trida je vyuzita pro zprostredkovani udalosti 
         * pro ktery prvek uzivatelskeho rozhrani udalost byla udalost volana 
         * a nasledne se provede v ramci udalosti pripaddna udalost s nim spojena 
         */

        private UIElement _myObject;

        /// <summary>
        /// Either argument may be null; nothing here checks them.
        /// </summary>
        public MyEventHandler(UIElement kam,string data) 
        {
            _myObject = kam;

            _myData = data;

        }

        public UIElement myObject 
        {
            set {_myObject = value; }
            get { return _myObject; }
        }

        private string _myData;

        public string myData 
        {
            set { _myData = value; }
            get { return _myData; }          
        }

    }
}
