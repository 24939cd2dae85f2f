namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBRuleFactory
    {
    }
}
