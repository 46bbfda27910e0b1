/*
 * Plain data records shown in the grids, each holding an ID, a name and a list of detail entries.
 */
using System;

namespace WPF.DragBetweenGrids
{
    public class SampleClass
    {
        public int ID { get; set; }
        public String Name { get; set; }
		public System.Collections.Generic.List<SampleDetails> Details { get; set; }
    }
	
    public class SampleDetails
    {
        public int ID { get; set; }
        public String Description { get; set; }
    }
}
