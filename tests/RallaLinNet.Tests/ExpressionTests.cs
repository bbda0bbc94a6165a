/*
 * Builds a small XML tree by hand and checks the expression evaluator against it: path steps,
 * predicates, functions, variables and arithmetic, then binds and instance() references through a
 * WidgetState model. It also checks which bad inputs fail. A blank expression parses to null,
 * while malformed text, unknown functions and unbound variables throw ArgumentException.
 */
using System;
using com.yahoo.go.j2me.wbxml;
using Xunit;

namespace RallaLinNet.Tests
{
    public class ExpressionTests
    {
        // <instance><data><item id="a">1</item><item id="b">5</item><name>x y</name></data></instance>
        static SimpleXMLNode Instance(out SimpleXMLNode data)
        {
            var inst = new SimpleXMLNode(null, "instance", null, SimpleXMLNode.TYPE_ELEMENT);
            data = new SimpleXMLNode(inst, "data", null, SimpleXMLNode.TYPE_ELEMENT);
            // Each item gets an id attribute and a text child, so item[1] reads "1" and item[2]
            // reads "5".
            foreach (var (id, v) in new[] { ("a", "1"), ("b", "5") })
            {
                var item = new SimpleXMLNode(data, "item", null, SimpleXMLNode.TYPE_ELEMENT);
                new SimpleXMLNode(item, "id", id, SimpleXMLNode.TYPE_ATTRIBUTE);
                new SimpleXMLNode(item, null, v, SimpleXMLNode.TYPE_TEXT);
            }
            // The padded text gives normalize-space something to trim and collapse.
            data.addChildWithText("name", "  x   y ");
            return inst;
        }

        static object Eval(string xpath, SimpleXMLNode node, javaNet.util.Hashtable vars = null)
        {
            // The variables table goes in the middle slot of the three-slot context array.
            return Expression.parse(xpath).evaluate(new object[] { null, vars, null }, node, 1, 1);
        }

        [Fact]
        public void PathsPredicatesAndFunctions()
        {
            Instance(out var data);
            var item = (SimpleXMLNode)Expression.getFirstNode(Eval("item[2]", data));
            Assert.Equal("5", Expression.strValue(item));
            // The absolute path starts at data, the element under instance, and the predicate
            // keeps only the item above 2, whose id is "b".
            Assert.Equal("b", Expression.strValue(Eval("/data/item[. > 2]/@id", item)));
            // Going to the parent and back down to both items gives 1 + 5 = 6.
            Assert.Equal("6", Expression.strValue(Eval("sum(../item)", item)));
            Assert.Equal("2", Expression.strValue(Eval("count(//item)", data)));
            Assert.True(Expression.toBool(Eval("item/@id = 'a' and not(item = 7)", data)));
            Assert.Equal("x y", Expression.strValue(Eval("normalize-space(name)", data)));
            // (1 + 5) div 4 gives 1.5.
            Assert.Equal("1.5", Expression.strValue(Eval("(item[1] + item[2]) div 4", data)));
            // Positions count from 1, so two characters starting at position 2 give "bc".
            Assert.Equal("bc", Expression.strValue(Eval("substring('abcd', 2, 2)", data)));
            var vars = new javaNet.util.Hashtable();
            vars.put("v", "a");
            // $v is "a", which selects the first item, whose text is "1".
            Assert.Equal("1", Expression.strValue(Eval("item[@id = $v]", data, vars)));
            // A half rounds up, so 2.5 becomes 3.
            Assert.Equal(3.0, Expression.round("2.5").doubleValue());
            Assert.True(Expression.toNumber("x").isNaN());
        }

        [Fact]
        public void WidgetModelBindsAndInstanceReferences()
        {
            // <model><instance id="i"><data>..</data></instance><bind id="b" nodeset="item[2]"/></model>
            var model = new SimpleXMLNode(null, "model", null, SimpleXMLNode.TYPE_ELEMENT);
            var inst = Instance(out var data);
            // The id "i" is the name instance('i') looks up below.
            new SimpleXMLNode(inst, "id", "i", SimpleXMLNode.TYPE_ATTRIBUTE);
            model.addChild(inst);
            var bind = new SimpleXMLNode(model, "bind", null, SimpleXMLNode.TYPE_ELEMENT);
            new SimpleXMLNode(bind, "id", "b", SimpleXMLNode.TYPE_ATTRIBUTE);
            new SimpleXMLNode(bind, "nodeset", "item[2]", SimpleXMLNode.TYPE_ATTRIBUTE);

            var ws = new com.yahoo.go.app.WidgetState();
            ws.addModel("m", model, false);
            // Binds are read only after rebuild, which evaluates item[2] for bind "b".
            ws.rebuild();
            Assert.Equal("5", Expression.strValue(ws.getBindResults("b")));
            // Writing through the bind changes item[2] itself, so the instance lookup below sees
            // "7".
            ws.setValue("b", "7");
            Assert.Equal("7", Expression.strValue(ws.evaluateRef(null, "m", data, 1, 1, "instance('i')/item[@id = 'b']")));
            Assert.Equal("1", Expression.strValue(ws.evaluateRef(null, "m", data, 1, 1, "/data/item[1]")));
        }

        [Fact]
        public void BadExpressionsAreRejected()
        {
            Instance(out var data);
            // A blank expression gives null rather than an exception.
            Assert.Null(Expression.parse(" "));
            Assert.Throws<ArgumentException>(() => Expression.parse("item["));
            Assert.Throws<ArgumentException>(() => Expression.parse("'open"));
            Assert.Throws<ArgumentException>(() => Eval("nosuch(1)", data));
            Assert.Throws<ArgumentException>(() => Eval("$missing", data));
        }
    }
}
