/*
 * Keeps the page-scoped and global form state of a widget document: models with their instances,
 * binds and submissions, and which case of each switch is showing. addModel runs processModel,
 * which moves instance, bind and submission children out of the model node into lookup tables and
 * a wrapper array stored on the model node itself. Lookups by name search the page scope first and
 * then the global scope, and an empty name falls back to a default. rebuild evaluates each
 * registered bind against its model's default instance and stores the result on the bind, which
 * setValue and getBindResults then read. checkSwitch must run over the markup before setToggled
 * and getToggledCaseForCaseId can find any case.
 */
using System;
using javaNet.util;
using com.yahoo.go.j2me.wbxml;

namespace com.yahoo.go.app
{
  public class WidgetState
  {
    
    
    /// <summary>
    /// Makes the case with this id the shown one of its switch by writing it into slot 0 of the
    /// group vector that all cases of that switch share; an id checkCases never registered is
    /// ignored. Example: cases a and b with b selected give [b, a, b], and setToggled("a") turns
    /// this into [a, a, b].
    /// </summary>
    public virtual void  setToggled(System.String casename)
    {
      System.Object[] c = (System.Object[]) m_caseIds.get(casename);
      if (c != null)
      {
        Vector v = (Vector) c[1];
        v.setElementAt(c[0], CASE_IDX_CUR_NODE);
      }
    }
    
    // for use by widgets that need a handle on the currently "revealed" case  
    public virtual SimpleXMLNode getToggledCaseForCaseId(System.String id)
    {
      // Any case id of a group leads to the same shared vector, so after the toggle above asking
      // for "b" returns case a; a null or unregistered id gives null.
      if (id != null)
      {
        System.Object[] c = (System.Object[]) m_caseIds.get(id);
        if (c != null)
        {
          Vector v = (Vector) c[1];
          return (SimpleXMLNode) v.elementAt(0);
        }
      }
      return null;
    }
    
    
    // recursive funcation the goal of which is to identify switches within n and it's children 
    // (see checkSwitch to understand this goal...
    
    
    private void  checkSwitches(SimpleXMLNode n)
    {
      // Walks n and its following siblings, handing only element nodes to checkSwitch, which then
      // covers their descendants.
      for (; n != null; n = n.m_next)
      {
        if (n.m_type == SimpleXMLNode.TYPE_ELEMENT)
          checkSwitch(n);
      }
    }
    
    
    
    
    /// <summary>
    /// Scans the children of one switch; only elements named "case" count, and other children are
    /// neither registered nor searched for nested switches.
    /// </summary>
    private void  checkCases(SimpleXMLNode cases)
    {
      Vector swap = new Vector();
      SimpleXMLNode selected = null;
      // Slot 0 is reserved for the current case, so cases are appended from index 1 and the vector
      // becomes [current, case1, case2, ...].
      swap.addElement(null);
      SimpleXMLNode first_case = null;
      for (SimpleXMLNode n = cases; n != null; n = n.m_next)
      {
        if (n.m_type == SimpleXMLNode.TYPE_ELEMENT && "case".Equals(n.m_name))
        {
          if (first_case == null)
            first_case = n;
          System.String id = n.getChildValueByName("id", SimpleXMLNode.ELEMENT_DATA);
          System.String seld = n.getChildValueByName("selected", SimpleXMLNode.ELEMENT_DATA);
          // Only the first case whose selected value is "true" is chosen; later selected cases are
          // still registered but not shown.
          if (selected == null && "true".Equals(seld))
            selected = n;
          swap.addElement(n);
          if (id != null)
          {
            // Every case with an id maps to its own node and the shared group vector, so toggling
            // any one updates the whole switch; a repeated id replaces the earlier entry.
            m_caseIds.put(id, new System.Object[]{n, swap});
          }
          // Switches nested inside a case body get their own separate group vector.
          checkSwitches(n.getFirstChild()); // recursive call
        }
      }
      // With no selected case the first case is shown; a switch with no case stores null in slot
      // 0.
      if (selected == null)
        selected = first_case;
      swap.setElementAt(selected, CASE_IDX_CUR_NODE);
    }
    
    
    //
    //This function is called at least once for every element ifdf the document (node) is
    //a "switch" element all other node types are ignored and their children are checked
    //another recursive function!
    //
    public virtual void  checkSwitch(SimpleXMLNode n)
    {
      // Null and non-element nodes are ignored; unlike checkSwitches this looks only at n's own
      // subtree, not its siblings.
      if (n == null || n.m_type != SimpleXMLNode.TYPE_ELEMENT)
        return ;
      if ("switch".Equals(n.m_name))
      {
        checkCases(n.getFirstChild());
      }
      else
      {
        checkSwitches(n.getFirstChild());
      }
    }
    
    
    public virtual bool hasModel(System.String name, bool global)
    {
      System.Object[] model = (global)?m_defaultGLModel:m_defModel;
      // An empty or null name asks about the default model: true only when one exists and its
      // model element has no id, so a default that also has an id does not count.
      if (name == null || name.Length == 0)
      {
        if (model == null)
          return false;
        
        System.String modelID = getElementID((SimpleXMLNode) model[MODEL_IDX]);
        if (modelID != null && modelID.Length != 0)
          return false;
        
        return true;
      }
      
      // Named lookups check only the table of the chosen scope; unnamed models are never put into
      // it.
      return (global?m_GlModels.get(name) != null:m_pagemodels.get(name) != null);
    }
    
    public static System.String getElementID(SimpleXMLNode n)
    {
      
      return n.getChildValueByName("id", SimpleXMLNode.ELEMENT_DATA);
    }
    
    /// <summary>
    /// Slots of the model wrapper array built by processModel: model node, instance table by id,
    /// default instance, and in slot 3 the vector of the model's binds.
    /// </summary>
    private const int MODEL_IDX = 0;
    private const int MODEL_INST = 1;
    private const int MODEL_DEF_INST = 2;
    private const int MODEL_DEF_BIND = 3;
    /// <summary>
    /// Slot of a case group vector that holds the currently shown case.
    /// </summary>
    private const int CASE_IDX_CUR_NODE = 0;
    private const int CASE_IDX_CASE_GROUP = 1;
    
    /// <summary>
    /// Builds the wrapper for one model and stores it in the model node's m_CookieObj, which
    /// evaluateBind later uses to get from a bind back to its model's instances.
    /// </summary>
    private System.Object[] processModel(SimpleXMLNode model, bool global)
    {
      Hashtable insts = new Hashtable();
      Vector binds = new Vector();
      System.Object[] wrapper = new System.Object[]{model, insts, null, binds};
      SimpleXMLNode child = model.getFirstChild();
      model.m_CookieObj = wrapper;
      
      if (child != null)
      {
        SimpleXMLNode nextKid;
        for (SimpleXMLNode kid = child; kid != null; kid = nextKid)
        {
          // The next sibling is read before detach so the walk continues from it rather than from
          // the detached node's links.
          nextKid = kid.m_next;
          if (kid.m_type == SimpleXMLNode.TYPE_ELEMENT)
          {
            System.String id = getElementID(kid);
            // Instances are taken out of the model; the first instance met, with or without an id,
            // becomes the default, and later instances without an id are dropped.
            if ("instance".Equals(kid.m_name))
            {
              kid.detach();
              if (id != null)
              {
                insts.put(id, kid);
              }
              else if (wrapper[MODEL_DEF_INST] != null)
              {
                //if we have registered a default, we skip no-ids	
                continue;
              }
              if (wrapper[MODEL_DEF_INST] == null)
              {
                wrapper[MODEL_DEF_INST] = kid;
              }
            }
            else if ("bind".Equals(kid.m_name))
            {
              // Binds are detached but keep the model as m_parent, which evaluateBind needs; a
              // bind without an id stays only in the wrapper's vector, so rebuild never visits it.
              kid.detach();
              kid.m_parent = model;
              if (id != null)
              {
                if (global)
                  m_GlBinds.put(id, kid);
                else
                  m_binds.put(id, kid);
              }
              binds.addElement(kid);
            }
            else if ("submission".Equals(kid.m_name))
            {
              // m_parent lets getModelForSubmission find the owning model, and the first
              // submission of each scope becomes that scope's default for unnamed getSubmission
              // calls.
              kid.detach();
              kid.m_parent = model;
              if (id != null)
              {
                if (global)
                  m_Glsubmissions.put(id, kid);
                else
                  m_pagesubmissions.put(id, kid);
              }
              if (global)
              {
                if (m_defGLSubm == null)
                  m_defGLSubm = kid;
              }
              else if (m_defLocSubm == null)
              {
                m_defLocSubm = kid;
              }
            }
          }
        }
      }
      
      //we need this to prevent instance("") references from failing when there
      //are no instance elements that declare ids
      if (wrapper[MODEL_DEF_INST] == null)
      {
        wrapper[MODEL_DEF_INST] = new SimpleXMLNode(null, "instance", null, SimpleXMLNode.TYPE_ELEMENT);
      }
      return wrapper;
    }
    
    public virtual System.String addModel(System.String name, SimpleXMLNode model, bool global)
    {
      if (model == null)
        return null;
      
      System.Object[] wrapper = processModel(model, global);
      // A named global model never becomes the global default, while in page scope the first model
      // added becomes the default even when named; a second unnamed model is stored nowhere,
      // though processModel has already registered its binds and submissions.
      if (global)
      {
        if (name != null)
          m_GlModels.put(name, wrapper);
        else if (m_defaultGLModel == null)
          m_defaultGLModel = wrapper;
      }
      else
      {
        if (name != null)
        {
          m_pagemodels.put(name, wrapper);
        }
        if (m_defModel == null)
        {
          m_defModel = wrapper;
        }
      }
      return name;
    }
    
    public virtual SimpleXMLNode getLocalInstance(System.String model, System.String inst)
    {
      System.Object[] modelwrapper = null;
      // Only page models are searched: a null model name means the page default, and a null
      // instance id means that model's default instance.
      if (model != null)
        modelwrapper = (System.Object[]) m_pagemodels.get(model);
      else
        modelwrapper = m_defModel;
      if (modelwrapper != null)
      {
        if (inst != null)
          return (SimpleXMLNode) ((Hashtable) modelwrapper[MODEL_INST]).get(inst);
        else
          return (SimpleXMLNode) modelwrapper[MODEL_DEF_INST];
      }
      return null;
    }
    
    
    
    public virtual void  revalidate()
    {
    }

    public virtual void  recalculate()
    {
    }
    
    public virtual void  rebuild()
    {
      // Evaluates all global binds and then all page binds, leaving each result on its bind node.
      Enumeration globalBinds = m_GlBinds.elements();
      while (globalBinds.hasMoreElements())
      {
        SimpleXMLNode bind = (SimpleXMLNode) globalBinds.nextElement();
        evaluateBind(bind);
      }
      
      Enumeration locBinds = m_binds.elements();
      while (locBinds.hasMoreElements())
      {
        SimpleXMLNode bind = (SimpleXMLNode) locBinds.nextElement();
        evaluateBind(bind);
      }
    }
    
    
    private System.Object getFromScope(Hashtable loc, Hashtable gl, System.Object def, System.String name)
    {
      // An empty name selects def; otherwise the page table is tried before the global one, and a
      // name found in neither gives null, not def.
      if (name == null || name.Length == 0)
        return def;
      
      System.Object sub = loc.get(name);
      if (sub == null)
        sub = gl.get(name);
      return sub;
    }
    
    private System.Object evaluateBind(SimpleXMLNode bind)
    {
      // The parent must be a model handled by processModel, whose wrapper supplies the instance
      // table; any other bind throws.
      if (bind.m_parent != null && bind.m_parent.m_CookieObj != null)
      {
        System.Object[] parentWrapper = (System.Object[]) bind.m_parent.m_CookieObj;
        Hashtable insts = (Hashtable) parentWrapper[MODEL_INST];
        FunctionProvider xfp = new FunctionProvider();
        // The instance table lets the expression resolve instances of this same model.
        xfp.m_inst = insts;
        SimpleXMLNode nodeset = bind.getChildByName("nodeset", SimpleXMLNode.ELEMENT_DATA);
        if (nodeset == null)
          return null;
        
        Expression expr = null;
        
        // The parsed expression is cached on the nodeset node itself, so later rebuilds skip
        // parsing.
        if (nodeset.m_CookieObj == null)
        {
          //lazy parse
          expr = Expression.parse(nodeset.m_value);
          nodeset.m_CookieObj = expr;
        }
        else
          expr = (Expression) nodeset.m_CookieObj;
        
        if (expr == null)
          return null;
        // The context node is the root element of the model's default instance, with size and
        // position 1; the result is kept on the bind for setValue and getBindResults.
        bind.m_CookieObj = expr.evaluate(new System.Object[]{null, null, xfp}, getInstanceRootElement((SimpleXMLNode) parentWrapper[MODEL_DEF_INST]), 1, 1);
        return bind.m_CookieObj;
      }
      else
        throw new System.Exception("Model unknown");
    }
    
    
    public virtual Hashtable getModelInstances(System.String model)
    {
      // An empty model name falls back to the page default model, or to the global default when
      // the page has none.
      System.Object[] modelWrapper = (System.Object[]) getFromScope(m_pagemodels, m_GlModels, (m_defModel != null)?m_defModel:m_defaultGLModel, model);
      if (modelWrapper != null)
        return (Hashtable) modelWrapper[MODEL_INST];
      return null;
    }
    
    
    public virtual SimpleXMLNode getDefaultInstance(System.String model)
    {
      System.Object[] modelWrapper = (System.Object[]) getFromScope(m_pagemodels, m_GlModels, (m_defModel != null)?m_defModel:m_defaultGLModel, model);
      if (modelWrapper != null)
        return (SimpleXMLNode) modelWrapper[MODEL_DEF_INST];
      return null;
    }

    
    public static SimpleXMLNode getInstanceRootElement(SimpleXMLNode inst)
    {
      
      // Returns the first element child of the instance, skipping other node types; null for a
      // null instance or one without an element child.
      if (inst != null)
      {
        for (SimpleXMLNode kid = inst.getFirstChild(); kid != null; kid = kid.m_next)
        {
          if (kid.m_type == SimpleXMLNode.TYPE_ELEMENT)
          {
            return kid;
          }
        }
      }
      return null;
    }
    
    public virtual void  forAllModels(bool local, System.Object param, WidgetEngine processor)
    {
      // local picks the page scope, otherwise the global scope; the default is compared by
      // reference with each listed model so it is processed once, either in the loop or afterwards
      // when it was never put into the table.
      Enumeration pagemodels = (local)?m_pagemodels.elements():m_GlModels.elements();
      System.Object[] defmodel = (local)?m_defModel:m_defaultGLModel;
      // sometimes the default model has no instance and is not added to the hash
      // we need to make sure the default model gets processed once if it is there
      
      bool found = false;
      while (pagemodels.hasMoreElements())
      {
        System.Object[] pagemodel = (System.Object[]) pagemodels.nextElement();
        // An exception from processModelEvent for one model is caught and ignored, and the loop
        // goes on with the rest.
        try
        {
          processor.processModelEvent((SimpleXMLNode) pagemodel[MODEL_IDX], getElementID((SimpleXMLNode) pagemodel[MODEL_IDX]), param);
        }
        catch (System.Exception)
        {
        }
        if (pagemodel == defmodel)
          found = true;
      }
      if (!found && defmodel != null)
      {
        try
        {
          processor.processModelEvent((SimpleXMLNode) defmodel[MODEL_IDX], getElementID((SimpleXMLNode) defmodel[MODEL_IDX]), param);
        }
        catch (System.Exception)
        {
        }
      }
    }
    
    public virtual SimpleXMLNode getSubmission(System.String subm)
    {
      // Without a name the page default submission is used, or the global one when the page has
      // none.
      return (SimpleXMLNode) getFromScope(m_pagesubmissions, m_Glsubmissions, (m_defLocSubm == null)?m_defGLSubm:m_defLocSubm, subm);
    }
    
    
    public virtual System.String getModelForSubmission(System.String subm)
    {
      // The submission's m_parent was set to its model by processModel, so the result is that
      // model's id, or null when the submission is unknown.
      SimpleXMLNode sub = (SimpleXMLNode) getFromScope(m_pagesubmissions, m_Glsubmissions, (m_defLocSubm == null)?m_defGLSubm:m_defLocSubm, subm);
      if (sub != null && sub.m_parent != null)
        return getElementID(sub.m_parent);
      return null;
    }
    /// <summary>
    /// Submissions by id in global and page scope, with each scope's first submission kept as its
    /// default.
    /// </summary>
    private Hashtable m_Glsubmissions = new Hashtable();
    private Hashtable m_pagesubmissions = new Hashtable();
    private SimpleXMLNode m_defGLSubm = null;
    private SimpleXMLNode m_defLocSubm = null;
    /// <summary>
    /// Global models by name and global binds by id; an unnamed global model is reachable only as
    /// m_defaultGLModel.
    /// </summary>
    private Hashtable m_GlModels = new Hashtable();
    private Hashtable m_GlBinds = new Hashtable();
    /// <summary>
    /// Default model wrappers of each scope, also the fallback for unnamed model lookups.
    /// </summary>
    private System.Object[] m_defaultGLModel = null;
    private System.Object[] m_defModel = null;
    private Hashtable m_pagemodels = new Hashtable();
    private Hashtable m_binds = new Hashtable();
    /// <summary>
    /// Parsed expressions keyed by their source text, shared by both scopes, so clearing either
    /// scope empties it.
    /// </summary>
    private Hashtable m_xpaths = new Hashtable();
    /// <summary>
    /// Case id to {case node, group vector}, as built by checkCases.
    /// </summary>
    private Hashtable m_caseIds = new Hashtable();
    
    public virtual System.Object evaluateRef(System.Object[] ctx, System.String model, SimpleXMLNode node, int size, int proximityPosition, System.String ref_Renamed)
    {
      if (ref_Renamed == null || ref_Renamed.Length == 0)
        return null;
      // Each distinct ref string is parsed once; later calls reuse the cached Expression.
      Expression exp = (Expression) m_xpaths.get(ref_Renamed);
      if (exp == null)
      {
        exp = Expression.parse(ref_Renamed);
        m_xpaths.put(ref_Renamed, exp);
      }
      
      return evaluateRef(ctx, model, node, size, proximityPosition, exp);
    }
    
    public virtual System.Object evaluateRef(System.Object[] ctx, System.String model, SimpleXMLNode node, int size, int proximityPosition, Expression e)
    {
      FunctionProvider xfp;
      // A null ctx gets a fresh three-slot array; a caller's ctx is changed in place, its function
      // provider slot filled if empty and then tied to this state.
      if (ctx == null)
      {
        ctx = new System.Object[]{null, null, new FunctionProvider()};
      }
      if (ctx[XPathFunction.CTX_FP] == null)
      {
        ctx[XPathFunction.CTX_FP] = new FunctionProvider();
      }
      xfp = (FunctionProvider) ctx[XPathFunction.CTX_FP];
      // Instance lookups are bound to the given model, falling back to a default model for an
      // empty name.
      xfp.m_inst = getModelInstances(model);
      xfp.m_widgetState = this;
      
      return e.evaluate(ctx, node, size, proximityPosition);
    }
    
    public virtual void  setValueToSingleNode(System.Object ref_Renamed, System.Object value_Renamed)
    {
      // A single node is written directly and a Vector writes only its first node, as a string
      // from Expression.strValue; an empty Vector or any other result leaves everything unchanged.
      if (ref_Renamed == null)
        return ;
      SimpleXMLNode sizeDest = null;
      
      if (ref_Renamed is SimpleXMLNode)
      {
        sizeDest = (SimpleXMLNode) ref_Renamed;
      }
      else if (ref_Renamed is Vector && ((Vector) ref_Renamed).size() > 0)
      {
        sizeDest = (SimpleXMLNode) ((Vector) ref_Renamed).elementAt(0);
      }
      
      if (sizeDest != null)
      {
        System.String strval = Expression.strValue(value_Renamed);
        sizeDest.setValue(strval);
      }
    }

    public virtual void  setValue(System.String bind, System.Object value_Renamed)
    {
      if (bind != null)
      {
        // The bind is looked up by id in page then global scope with no default, so an unknown or
        // empty id throws.
        System.Object bindnode = getFromScope(m_binds, m_GlBinds, null, bind);
        if (bindnode == null)
          throw new System.Exception("unknown bind");

        // The target is the result rebuild last stored on the bind; when none is stored,
        // setValueToSingleNode writes nothing.
        System.Object bindCookie = ((SimpleXMLNode) bindnode).m_CookieObj;
        
        
        setValueToSingleNode(bindCookie, value_Renamed);
      }
    }

    public virtual System.Object getBindResults(System.String bind)
    {
      // Returns the stored nodeset result of the bind, or null for a null id; like setValue it
      // throws for an unknown id.
      if (bind != null)
      {
        System.Object bindnode = getFromScope(m_binds, m_GlBinds, null, bind);
        if (bindnode == null)
          throw new System.Exception("unknown bind");

        System.Object bindCookie = ((SimpleXMLNode) bindnode).m_CookieObj;
        return bindCookie;
      }
      return null;
    }
    
    
    public virtual void  createDefaultModelIfRequired()
    {
      // Gives the page scope an empty default model when none was added, with a fresh instance
      // element as its default instance so default-instance lookups still find a node.
      if (m_defModel == null)
      {
        Hashtable insts = new Hashtable();
        Vector binds = new Vector();
        SimpleXMLNode model = new SimpleXMLNode(null, "instance", null, SimpleXMLNode.TYPE_ELEMENT);
        System.Object[] wrapper;
        m_defModel = (wrapper = new System.Object[]{model, insts, null, binds});
        if (wrapper[MODEL_DEF_INST] == null)
        {
          wrapper[MODEL_DEF_INST] = new SimpleXMLNode(null, "instance", null, SimpleXMLNode.TYPE_ELEMENT);
        }
      }
    }
    
    public virtual void  clearPageData()
    {
      // Resets everything page-scoped, including the expression cache and the switch case
      // registry, leaving global models, binds and submissions in place.
      m_pagesubmissions.clear();
      m_defLocSubm = null;
      m_defModel = null;
      m_pagemodels.clear();
      m_binds.clear();
      m_xpaths.clear();
      m_caseIds.clear();
    }

    public virtual void  clearGLobalData()
    {
      // Resets global state and the shared expression cache; page data and case registrations are
      // kept.
      m_Glsubmissions.clear();
      m_defGLSubm = null;
      m_defaultGLModel = null;
      m_GlModels.clear();
      m_GlBinds.clear();
      m_xpaths.clear();
    }   
  }
}
