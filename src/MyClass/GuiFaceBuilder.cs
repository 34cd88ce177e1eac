/*
 * Builds docked windows from rows of FormXml.xml whose address column names a panel (main, left,
 * right or bottom). Each public menu method passes its panel name to GreatActiveForm. That method
 * re-reads the file on every call, creates each matching form by type name through the shared
 * ActiveForm, and fixes where the form may dock. It titles the form from the name column and shows
 * it in the dock panel given to the constructor. AllMenu runs the four panels in order: main,
 * left, right, bottom.
 */
using System.Data;

namespace Browser.Net.MyClass
{
     public class GuiFaceBuilder:FaceBuilder
    {
         /// <summary>
         /// Target dock panel for every form created here; set once by the constructor.
         /// </summary>
         WeifenLuo.WinFormsUI.DockPanel dp;
        public GuiFaceBuilder( WeifenLuo.WinFormsUI.DockPanel dkp)
        {
            dp = dkp;
        }
        myXml  xml=new myXml();
       ActiveForm af=new ActiveForm();
       // create main form 
        public override void MainMenu()
        {
            GreatActiveForm("main");
        }
        // create left  form
        public override void LeftMenu()
        {
            GreatActiveForm("left");
        }
     // create right form
        public override void RightMenu()
        {
            GreatActiveForm("right");
        }
        // create bottom  form
        public override void BottomMenu()
        {
            GreatActiveForm("bottom");
        }
        // create all form
        public void   AllMenu()
        {
            MainMenu();
            LeftMenu();
            RightMenu();
            BottomMenu();
        }

         // local match wf form 
        private void GreatActiveForm(string panel)
        {
            DataSet ds;
            DataRow[] dr;
            ds = xml.returnDataSet("FormXml.xml");
            // Quotes the panel name into a filter, so "left" gives address='left'; if no row
            // matches, the loop does nothing and no form is shown.
            dr = ds.Tables[0].Select("address='"+panel+"'");
            foreach (DataRow drr in dr)
            {
                WeifenLuo.WinFormsUI.DockContent df;
                // The type column holds a class name that ActiveForm resolves and instantiates.
                df = af.returnForm(drr["type"].ToString());
                // DockableAreas is set before Show so the first placement falls inside the allowed
                // area; an unknown address leaves the form's default areas.
                switch (drr["address"].ToString() )
                {
                    case "main":
                        df.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.Document;
                        break;
                    case "left":
                        df.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.DockLeft;
                        break;
                    case "right":
                        df.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.DockRight;
                        break;
                    case "bottom":
                        df.DockableAreas = WeifenLuo.WinFormsUI.DockAreas.DockBottom;
                        break;
                    default:
                        break;
                }
                df.TabText = drr["name"].ToString();
                df.Show(dp);
                // After the form is shown, side and bottom forms collapse into auto-hide tabs on
                // their edge; main forms stay as open documents.
                switch (drr["address"].ToString())
                {
                    case "left":
                        df.DockState = WeifenLuo.WinFormsUI.DockState.DockLeftAutoHide;
                        break;
                    case "right":
                        df.DockState = WeifenLuo.WinFormsUI.DockState.DockRightAutoHide;
                        break;
                    case "bottom":
                        df.DockState = WeifenLuo.WinFormsUI.DockState.DockBottomAutoHide;
                        break;
                    default:
                        break;
                }
            }
         
        }
        
    }
}
