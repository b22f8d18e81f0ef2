/*
 * Gives typed access to four bitmaps embedded in the assembly. One ResourceManager is created on
 * first use and reused by every property, and each property asks it for an object by name and
 * casts that object to Bitmap.
 */
namespace VerifyDocumentSignature.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up the images of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("VerifyDocumentSignature.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap greenshd
        {
            // GetObject returns null for a name that is not in the resources, and the cast passes
            // null through. A resource that is present but is not a bitmap makes the cast throw
            // InvalidCastException.
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("greenshd"))); }
        }

        internal static global::System.Drawing.Bitmap ErrorCircle
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("ErrorCircle"))); }
        }

        internal static global::System.Drawing.Bitmap Copy__2__of_Screw
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Copy__2__of_Screw"))); }
        }

        internal static global::System.Drawing.Bitmap teltalin_anysign_verifier
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("teltalin_anysign_verifier"))); }
        }
    }
}
