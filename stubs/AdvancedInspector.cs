// Stand-in for the AdvancedInspector editor plug-in: its attributes only mark fields for the
// Inspector, so here they carry nothing.
using System;

namespace AdvancedInspector
{
    public class InspectAttribute : Attribute
    {
        public InspectAttribute() { }
        public InspectAttribute(string condition) { }
    }

    public class ExpandableAttribute : Attribute
    {
        public ExpandableAttribute() { }
        public ExpandableAttribute(bool expandable) { }
    }

    public class DescriptorAttribute : Attribute
    {
        public DescriptorAttribute(string name, string description) { }
    }

    public class BackgroundAttribute : Attribute
    {
        public BackgroundAttribute(float r, float g, float b) { }
    }
}
