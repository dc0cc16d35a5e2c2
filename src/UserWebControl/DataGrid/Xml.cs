/*
 * Counts the leaf nodes beneath an XML node, recursing into every child that has children.
 */
using System.Xml;

namespace UserWebControl.DataGrid
{
	public class Xml
	{
		/// <summary>
		/// 递归统计节点下的叶子节点数量，累加到NodeCount上
		/// </summary>
		public static int getSubNodeCount(XmlNode xmlNode,int NodeCount)
		{
			for(int i=0;i<xmlNode.ChildNodes.Count;++i)
			{
				if(xmlNode.ChildNodes.Item(i).HasChildNodes)
				{
					// Counts a subtree from zero and adds it; <a><b/><c>x</c></a> counts 2.
					NodeCount = NodeCount + getSubNodeCount(xmlNode.ChildNodes.Item(i),0);
				}
				else
				{
					++NodeCount;
				}
			}
			return NodeCount;
		}
	}
}
