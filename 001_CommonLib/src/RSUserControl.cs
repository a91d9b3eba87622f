/*
 * Base user control that saves its look and grid layout as XML and restores it. SaveData adds an
 * RSUserControl element holding the runtime type and module name, plus a binary-serialized font
 * and the fore colour when the font has changed since construction, plus the ViewForSave grid
 * layout. LoadData reads the Font, ForeColor and ViewForSave children back from the element it is
 * given. The empty virtual members let derived controls react to data refresh and focus changes.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using DevExpress.XtraGrid.Views;

namespace CommonLib
{
    public class RSUserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Font captured in the constructor; SaveData compares the current font with it to decide
        /// whether font and colour are written at all.
        /// </summary>
        private Font _originalFont;
        private int _nOptimalWidth;
        private int _nOptimalHeight;
       
        protected GridViewEx _gridInternalView;
        public IBSPanel _hostPanel;
        protected string _origCaption;
        
        public RSUserControl()
        {
            _originalFont = this.Font;
        }

        public virtual void RefreshData()
        {
        }

        public IBSPanel HostPanel
        {
            get { return _hostPanel; }
            // The setter reads value.Text, so assigning null throws. The caption is taken only at
            // the moment of assignment.
            set
            {
                _hostPanel = value;
                _origCaption = _hostPanel.Text;
            }
        }

        public string OrigCaption
        {
            get { return _origCaption; }
            set { _origCaption = value; }
        }

        public virtual void SaveData(XmlNode node)
        {
            XmlNode xmlNode;
            BinaryFormatter b = new BinaryFormatter();
            MemoryStream sava = new MemoryStream();

            xmlNode = AppendNode(node, "RSUserControl", null);

            AppendNode(xmlNode, "Type", this.GetType().ToString());
            AppendNode(xmlNode, "FileLib", this.GetType().Module.Name);
           
            // Font and ForeColor are written together and only when the font differs from the
            // constructor font, so a changed colour with the original font is not saved.
            if (_originalFont != this.Font)
            {
                b.Serialize(sava, Font);
                // Base64 text lets the binary font data sit inside an XML text node.
                string bias = Convert.ToBase64String(sava.ToArray(), 0, (int)sava.Length);
                AppendNode(xmlNode, "Font", bias);
                AppendNode(xmlNode, "ForeColor", this.ForeColor.ToArgb().ToString());
            }

            // The grid layout goes into its own child element, imported because the view's element
            // may belong to another document.
            if ( ViewForSave != null )
            {
                XmlElement xmlEl = ViewForSave.SaveData();
                if (xmlEl != null)
                {
                    this.AppendElementToNode(xmlNode, "ViewForSave", xmlEl);                   
                }
            }
        }

        public int OptimalWidth
        {
            get { return _nOptimalWidth; }
            set { _nOptimalWidth = value; }
        }
        public int OptimalHeight
        {
            get { return _nOptimalHeight; }
            set { _nOptimalHeight = value; }
        }
        public GridViewEx ViewForSave
        {
            get { return _gridInternalView; }
            set { _gridInternalView = value; }
        }

        public Boolean ExportON
        {
            get 
            {
                Boolean bExport = false;
                if (_gridInternalView != null)
                {
                    bExport = _gridInternalView.ExportON;
                }
                
                return bExport;
            }
        }

        /// <summary>
        /// Expects the RSUserControl element written by SaveData, not its parent, since children
        /// are looked up with relative paths like ./Font.
        /// </summary>
        public virtual void LoadData(XmlNode node)
        {
            XmlNode xmlNode = null;
            MemoryStream sava = null;
            BinaryFormatter b = new BinaryFormatter();
            // The binder limits what the formatter may construct from the stored bytes to the
            // types accepted by FontSerializationBinder.
            b.Binder = new FontSerializationBinder();
           
            if (node != null)
            {
                xmlNode = node.SelectSingleNode("./Font");
                if (xmlNode != null)
                {
                    sava = new MemoryStream(Convert.FromBase64String(xmlNode.InnerText));
                    Font font = (Font)b.Deserialize(sava);
                    this.Font = font;
                }
                
                xmlNode = node.SelectSingleNode("./ForeColor");
                if (xmlNode != null)
                {
                    // ForeColor holds the decimal ARGB integer written by SaveData; for example
                    // -16777216 gives opaque black.
                    this.ForeColor = Color.FromArgb(Convert.ToInt32(xmlNode.InnerText, 10));
                }

                if (ViewForSave != null)
                {
                    xmlNode = node.SelectSingleNode("./ViewForSave");
                    if (xmlNode != null)
                    {
                        ViewForSave.LoadData((XmlElement)xmlNode);
                    }
                }
            }
        }

        protected XmlNode AppendNode(XmlNode parent, string strNodeName, string strVal)
        {
            // The element is created in the parent's document and namespace. With strVal null it
            // stays empty, as for the container element.
            XmlNode newNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, strNodeName, parent.NamespaceURI);
            if (newNode != null)
            {
                if (strVal != null)
                {
                    newNode.InnerText = strVal;
                }
                parent.AppendChild(newNode);
            }

            return newNode;
        }

        protected XmlNode AppendElementToNode(XmlNode parent, string strNodeName, XmlElement xmlElVal)
        {
            XmlNode val;
            XmlNode newNode = parent.OwnerDocument.CreateNode(XmlNodeType.Element, strNodeName, parent.NamespaceURI);

            if (newNode != null)
            {
                // ImportNode deep-copies the element into the parent's document, because
                // AppendChild rejects nodes owned by a different document.
                val = parent.OwnerDocument.ImportNode(xmlElVal, true);

                newNode.AppendChild(val);
                parent.AppendChild(newNode);
            }
            return newNode;
        }

        public virtual void GotCtrlFocus()
        {
        }

        public virtual void LostCtrlFocus()
        {
        }

        /// <summary>
        /// Resolves type names only within the System.Drawing assembly and accepts just Font,
        /// FontStyle and GraphicsUnit. Any other name throws SerializationException, which ends
        /// Deserialize.
        /// </summary>
        private sealed class FontSerializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = typeof(Font).Assembly.GetType(typeName);
                if (type == typeof(Font) || type == typeof(FontStyle) || type == typeof(GraphicsUnit))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in font data: " + typeName);
            }
        }
    }
}
