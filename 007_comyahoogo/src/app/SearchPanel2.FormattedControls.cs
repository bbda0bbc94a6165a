/*
 * Turns parsed content records, arrays of objects read by slot index, into skin UI controls and
 * places each one in a layout. A record whose position slot is 2096 becomes the layout's fixed
 * component; any other record is appended as a child. buildCompoundControl builds up to three
 * columns by calling buildFormattedControl once per side. That method returns either a lone
 * IconControl for a single image block, or an FTIControl whose markup string is assembled by
 * addFormattedElement and its text, image and rating helpers. Those helpers share the markup
 * buffer, an images vector whose positions the {I:n} markers refer to, and m_currentTaIShorten,
 * which buildFormattedControl resets before each block and addFormattedText sets.
 */
namespace com.yahoo.go.app{public partial class SearchPanel2 : PanelController, com.yahoo.go.skinui.IKeyListener, ITicketListener,com.yahoo.go.skinui.ILineEditControlObserver{
/// <summary>
/// Builds one row of up to three columns (left, center, right) from the slots of data. It returns
/// null and adds nothing when no column has content. A map row is returned without being added to
/// the layout. A row whose position is 2096 becomes the layout's fixed component; any other row is
/// added as a child.
/// </summary>
private com.yahoo.go.skinui.ColumnCtrl buildCompoundControl(com.yahoo.go.skinui.Layout layout,javaNet.util.Vector elements,object[] data,javaNet.util.Vector itemReference,bool forHeader,bool forMap){javaNet.lang.Integer position=(javaNet.lang.Integer)data[2];
// Slot layout read here: data[2] position, data[3] style, data[6] left blocks, data[7] center
// blocks, data[8] right blocks. The center slot sits between left and right, so it is not in
// reading order of the variables.
int style=((javaNet.lang.Integer)data[3]).intValue();javaNet.util.Vector leftBlocks=(javaNet.util.Vector)data[6];javaNet.util.Vector rightBlocks=(javaNet.util.Vector)data[8];javaNet.util.Vector centerBlocks=(javaNet.util.Vector)data[7];
// cellAlignments holds one entry per side (left, center, right). It is the caller's own array from
// data[11], so the write to index 2 in the header branch changes the record itself.
int[] cellAlignments=(int[])data[11];bool hasAction=!(data[4]==null);int maxRows=0;
// maxRows is the largest block count of the three sides. It is passed on as estimatedHeight, which
// decides whether a frontpage image gets the larger RISQ size.
if((object)leftBlocks!=null){maxRows=System.Math.Max(maxRows,leftBlocks.size());}
if((object)rightBlocks!=null){maxRows=System.Math.Max(maxRows,rightBlocks.size());}
if((object)centerBlocks!=null){maxRows=System.Math.Max(maxRows,centerBlocks.size());}
// The map style must be set before the three columns are built so that all of them use style 2056.
if(forMap){style=2056;}com.yahoo.go.skinui.Component leftControl=buildFormattedControl(leftBlocks,style,forHeader,2061,maxRows,hasAction,cellAlignments[0]);com.yahoo.go.skinui.Component centerControl=buildFormattedControl(centerBlocks,style,forHeader,2073,maxRows,hasAction,cellAlignments[1]);com.yahoo.go.skinui.Component rightControl=buildFormattedControl(rightBlocks,style,forHeader,2062,maxRows,hasAction,cellAlignments[2]);
if(leftControl==null&&centerControl==null&&rightControl==null){return null;
}
// Bit 1 of columnFlags marks a row with an action. Bit 32 is added further down once a gradient is
// known.
object[] action=(object[])data[4];javaNet.util.Vector actions=(javaNet.util.Vector)data[5];int columnFlags=action==null?0:1;
// -1 is the "not set" marker for the background color, both gradient ends and both margins. Later
// steps apply each value only when it is no longer -1.
int backgroundColor=-1;int gradientStart=-1;
int gradientEnd=-1;
int marginTop=-1;
int marginBottom=-1;com.yahoo.go.skinui.ImageHolder actionIcon;
int[] gradient;
int swap;com.yahoo.go.skinui.ImageHolder image;
com.yahoo.go.skinui.FTIControl textControl;string text;
com.yahoo.go.skinui.ImageHolder placeholder;string colorSpec;int[] colorGradient;
int column;com.yahoo.go.skinui.ColumnCtrl row;object[] attributes;
// Header styles pick a gradient, margins and the action icon. A header style other than 2056,
// 2053, -1 or 2144 keeps the grey icon, a null gradient and unset margins.
if(forHeader){actionIcon=sm_frontpageActionIconGrey;
gradient=null;
// Under the "page" module type the two ends of the sky-blue gradient are swapped in the returned
// array, which reverses its direction and gives smaller margins than the other branch.
if(style==2056){gradient=SearchManager2.getColorGradientFromString("sky_blue_gradient");if(com.yahoo.go.util.Util.isEqual("page",m_renderingModuleType)){swap=gradient[0];gradient[0]=gradient[1];gradient[1]=swap;
marginTop=com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
marginBottom=com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
}else{marginTop=4*com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
marginBottom=2*com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
}actionIcon=sm_frontpageActionIconWhite;
}else if(style==2053||style==-1){gradient=SearchManager2.getColorGradientFromString("pale_blue_gradient");
marginTop=com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
marginBottom=com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
actionIcon=sm_frontpageActionIconBlue;
}else if(style==2144){gradient=SearchManager2.getColorGradientFromString("fade_out");
marginTop=com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
marginBottom=com.yahoo.go.skinui.ResolutionSkinData.HEADING_MARGIN_TOP_BOTTOM;
actionIcon=sm_frontpageActionIconBlue;
}if(!forMap){if(gradient!=null){gradientStart=gradient[0];
gradientEnd=gradient[1];
}if(rightControl==null&&action!=null){rightControl=new com.yahoo.go.skinui.IconControl(actionIcon,0);rightControl.setMargins(0,com.yahoo.go.skinui.ResolutionSkinData.FTI_STANDARD_MARGIN_LR,-1,-1);
cellAlignments[2]=272;
}}}else if(style==2074){if((object)leftControl is com.yahoo.go.skinui.IconControl&&(object)centerControl is com.yahoo.go.skinui.FTIControl){image=((com.yahoo.go.skinui.IconControl)(object)leftControl).getImage();if(image!=null){textControl=(com.yahoo.go.skinui.FTIControl)(object)centerControl;if(com.yahoo.go.util.Util.isEmpty(textControl.getImages())){text=new javaNet.lang.StringBuffer((javaNet.lang.String)"{i:0}").append(textControl.getText()).ToString();textControl.clearFlag(STATEFLAG_SHOW_ONESEARCH_WITHOUT_SHORTCUT);com.yahoo.go.skinui.FTIControl target=textControl;string content=text;attributes=new object[1];attributes[0]=image;target.resetContent(content,attributes);leftControl=null;
}}}}else if(style==2138){if(leftControl==null&&style==2138){placeholder=new com.yahoo.go.skinui.ImageHolder("");placeholder.setNotAvailableImageType(0);placeholder.setWidth(com.yahoo.go.skinui.ResolutionSkinData.Width_SIWI);placeholder.setHeight(com.yahoo.go.skinui.ResolutionSkinData.Height_SIWI);leftControl=new com.yahoo.go.skinui.IconControl(placeholder,0);}}if((object)leftControl is com.yahoo.go.skinui.IconControl){leftControl.setMargins(com.yahoo.go.skinui.ResolutionSkinData.FTI_STANDARD_MARGIN_LR,0,-1,-1);
}if(rightControl!=null){rightControl.setMargins(0,com.yahoo.go.skinui.ResolutionSkinData.FTI_STANDARD_MARGIN_LR,-1,-1);
}colorSpec=(string)data[9];if(colorSpec!=null){colorGradient=SearchManager2.getColorGradientFromString(colorSpec);if(colorGradient!=null){gradientStart=colorGradient[0];
gradientEnd=colorGradient[1];
}else{backgroundColor=SearchManager2.getColorFromString(colorSpec);
gradientStart=-1;
gradientEnd=-1;
}}if(gradientStart!=-1){columnFlags|=32;
}column=(leftControl==null?0:1)+(centerControl==null?0:1)+(rightControl==null?0:1);row=new com.yahoo.go.skinui.ColumnCtrl(column,backgroundColor,0,columnFlags);column=0;
if(leftControl!=null){row.setColumn(column++,leftControl,cellAlignments[0],-2);
}if(centerControl!=null){row.setColumn(column++,centerControl,cellAlignments[1],-1);
}if(rightControl!=null){row.setColumn(column++,rightControl,cellAlignments[2],-2);
}if(gradientStart!=-1){row.setGradientColors(gradientStart,gradientEnd);
}if(marginTop!=-1){row.setMargins(-1,-1,marginTop,marginBottom);
}if(forMap){if(action!=null){row.setActionId(4);
com.yahoo.go.skinui.ColumnCtrl mapRow=row;attributes=new object[2];attributes[0]=action;
attributes[1]=itemReference;
mapRow.setAttribute(attributes);
}return row;
}if(position!=(javaNet.lang.Integer)null&&position.intValue()==2096){layout.setFixedComponent(row);}else{if(action!=null){if(com.yahoo.go.util.Util.isEmpty(actions)){row.setActionId(4);com.yahoo.go.skinui.ColumnCtrl linkRow=row;attributes=new object[2];attributes[0]=action;
attributes[1]=itemReference;
linkRow.setAttribute(attributes);
// The link label depends on whether action[4] equals "edit".
if(com.yahoo.go.util.Util.isEqual("edit",action[4])){row.setLinkCommand(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[56],5,0,-1));}else{row.setLinkCommand(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[com.yahoo.go.util.Util.getCSKStringID()],5,0,-1));}}else{row.setActionId(ACTION_OPEN_LINK_MULTIPLE);com.yahoo.go.skinui.ColumnCtrl multiRow=row;attributes=new object[3];attributes[0]=action;
attributes[1]=itemReference;
attributes[2]=actions;
multiRow.setAttribute(attributes);
// removeTrailingSpacer works on the current end of the layout, so it has to run before addChild.
// Otherwise it would see the new row instead of a spacer left by earlier content.
row.setLinkCommand(new com.yahoo.go.skinui.CommandEx(com.yahoo.go.skinui.Str.t[18],5,0,-1));}}if(forHeader){if(style==2056&&layout.size()==0){layout.ignoreSpacingOnFirstItem(true);
}if(style!=2112){removeTrailingSpacer(layout);}}layout.addChild(row);}return row;
}private com.yahoo.go.skinui.Component buildFormattedControl(javaNet.util.Vector blocks,int style,bool forHeader,int section,int estimatedHeight,bool hasAction,int cellAlignment){if(com.yahoo.go.util.Util.isEmpty(blocks)){return null;
}object first;object[] template;
int type,width,height;string infoText;
int[] size;com.yahoo.go.skinui.ImageHolder image;
// The image size starts at SIWI. It switches to the category icon size in state 3, or to RISQ for
// a multi-row frontpage row. Size text in template[8] can override either.
if(blocks.size()==1){first=blocks.elementAt(0);if(first is object[]){template=(object[])first;type=((javaNet.lang.Integer)template[0]).intValue();if(type==0){width=com.yahoo.go.skinui.ResolutionSkinData.Width_SIWI;height=com.yahoo.go.skinui.ResolutionSkinData.Height_SIWI;if(m_currentState==3){width=m_manager.getCategoryIconWidth(smCurrentCategory());height=m_manager.getCategoryIconHeight(smCurrentCategory());}else if(estimatedHeight>1&&javaNet.lang.Boolean.TRUE.Equals ((object)smCurrentViaFrontpage())){width=com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ;height=com.yahoo.go.skinui.ResolutionSkinData.Height_RISQ;}infoText=(string)template[7];
size=SearchManager2.getImageSizeFromString((string)template[8],width,height);width=size[0];
// Only the left section falls back to the category item icon. If no image can be built, the column
// is left empty.
height=size[1];image=buildImageHolder(template,width,height,infoText,true,false,false);if(section==2061&&image==null){image=buildImageHolder(m_manager.getCategoryItemIcon(smCurrentCategory()),width,height,infoText,true,false,false);}if(image==null){return null;
}image.setAutoResizeAfterLoading(false);if(section==2061&&style==2075&&infoText!=null){image.setWidth(System.Math.Max(width,com.yahoo.go.skinui.ImageHolder.getMaxOverlayWidth()));image.setHeight(height+2+com.yahoo.go.skinui.Fonts.getHeight(1));image.setInfoText(infoText);
}return new com.yahoo.go.skinui.IconControl(image,0);
}}}int contentType=m_renderingModule?10:0;
if(forHeader){if(style==2056){contentType=12;
}else{contentType=hasAction?14:9;
}}else if(style==2138){contentType=9;
}javaNet.util.Vector images=new javaNet.util.Vector(5,5);
javaNet.lang.StringBuffer formatted=new javaNet.lang.StringBuffer(TICKET_SET_PREFERENCES);javaNet.util.Enumeration blockEnum=blocks.elements();object block;
int start;javaNet.util.Enumeration elementEnum;
while(blockEnum.hasMoreElements()){block=blockEnum.nextElement();start=formatted.Length;m_currentTaIShorten=-1;if(block is object[]){addFormattedElement(formatted,null,images,(object[])block,forHeader,contentType,estimatedHeight,section);
}else{elementEnum=((javaNet.util.Vector)block).elements();
while(elementEnum.hasMoreElements()){addFormattedElement(formatted,null,images,(object[])(object)elementEnum.nextElement(),forHeader,contentType,estimatedHeight,section);
}}if(m_currentTaIShorten!=-1){formatted.insert(start,(javaNet.lang.String)string.Concat ((object)"{S:",(object)m_currentTaIShorten,(object)"}"));
formatted.append("{S0}\n");
}else{formatted.append("\n");
}}object[] imageArray=null;
// imageArray stays null when no element added an image.
if(images.size()>0){imageArray=new object[images.size()];
images.CopyTo((System.Array)imageArray);
}int flags=66832;
// Style 2074 clears bit 1024 from the default flags: 66832 & -1025 = 65808.
if(style==2074){flags&=-1025;
}string text=formatted.ToString().Trim();
com.yahoo.go.skinui.FTIControl control=new com.yahoo.go.skinui.FTIControl(text,imageArray,contentType,-1,flags);
// Bit 16 takes precedence over bit 32. With neither set, alignment 1 is used.
if((cellAlignment&16)==16){control.setHorizontalAlignment(2);
}else if((cellAlignment&32)==32){control.setHorizontalAlignment(3);
}else{control.setHorizontalAlignment(1);}if(forHeader){control.setVerticalAlignment(3);
}return control;}private void addFormattedElement(javaNet.lang.StringBuffer formatted,javaNet.lang.StringBuffer plainText,javaNet.util.Vector images,object[] template,bool forHeader,int baseContentType,int estimatedHeight,int section){int type=((javaNet.lang.Integer)template[0]).intValue();if(type==1){addFormattedText(formatted,template,forHeader,baseContentType);if((object)plainText!=null){plainText.append(template[6]);}}else{if(type==0){addFormattedImage(formatted,images,template,estimatedHeight,section);}else{if(type==5){
// Only the first text element with a non-null template[8] since the last reset sets the shorten
// value. Later ones in the same block are ignored.
addFormattedRating(formatted,images,template,baseContentType);}}}}private void addFormattedText(javaNet.lang.StringBuffer formatted,object[] textTemplate,bool forHeader,int baseContentType){if(m_currentTaIShorten==-1&&textTemplate[8]!=null){m_currentTaIShorten=((javaNet.lang.Integer)textTemplate[8]).intValue();
}int flags=((javaNet.lang.Integer)textTemplate[3]).intValue();
string contentTypeName=(string)textTemplate[4];string colorName=(string)textTemplate[5];
int size=flags&15;
// The weight is the top four bits, compared by equality. Only 0x40000000 or the sign bit alone
// match, and any other combination falls through to the size check.
int weight=flags&-268435456;
// Traced choices: weight 0x40000000 gives 10 outside headers and keeps the base in headers. The
// sign bit gives 15 in headers and 11 elsewhere. Otherwise size 2 gives 16 when the base is 10, 2
// outside headers, and keeps the base in a header. For 0x40000002 the weight wins and the size is
// not checked.
int contentType=baseContentType;if(weight==1073741824){if(!forHeader){contentType=10;
}}else if(weight==int.MinValue){if(forHeader){contentType=15;
}else{contentType=11;
}}else if(size==2){if(baseContentType==10){contentType=16;
}else if(!forHeader){contentType=2;
}}int mappedType=SearchManager2.getContentTypeFromString(contentTypeName,com.yahoo.go.skinui.Fonts.getSkinFont(contentType)==2);
// A content type named in the template wins whenever it maps to a non-zero value.
if(mappedType!=0){contentType=mappedType;
}int color=-1;if(colorName!=null){color=SearchManager2.getColorFromString(colorName);
}formatted.append("{CT:").append(contentType).append("}");if(color!=-1){formatted.append("{BC:").append(javaNet.lang.Integer.toHexString(color)).append("}");
}formatted.append(textTemplate[6]);if(color!=-1){formatted.append("{BC0}");
}}private void addFormattedRating(javaNet.lang.StringBuffer formatted,javaNet.util.Vector images,object[] ratingTemplate,int baseContentType){string rating=(string)ratingTemplate[3];
// The current image count is passed as the starting index so the rating's markup points at the
// icons appended next to the shared vector. {CT:} then restores the base type after the rating.
string scale=(string)ratingTemplate[4];object[] part=SearchManager2.createRatingPart(rating,scale,images.size(),true);string markup=(string)part[0];
com.yahoo.go.skinui.ImageHolder[] icons=(com.yahoo.go.skinui.ImageHolder[])part[1];
for(int index=0;index<icons.Length;index++){images.addElement((object)icons[index]);
}formatted.append(markup);formatted.append("{CT:").append(baseContentType).append("}");
}private void addFormattedImage(javaNet.lang.StringBuffer formatted,javaNet.util.Vector images,object[] imageTemplate,int estimatedHeight,int section){int width=com.yahoo.go.skinui.ResolutionSkinData.Width_SIWI;
int height=com.yahoo.go.skinui.ResolutionSkinData.Height_SIWI;
if(section==2073){width=com.yahoo.go.skinui.ResolutionSkinData.Width_SISQ;
height=com.yahoo.go.skinui.ResolutionSkinData.Height_SISQ;
}else if(estimatedHeight>1&&javaNet.lang.Boolean.TRUE.Equals((object)smCurrentViaFrontpage())){width=com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ;
height=com.yahoo.go.skinui.ResolutionSkinData.Height_RISQ;
}string infoText=(string)imageTemplate[7];int[] size=SearchManager2.getImageSizeFromString((string)imageTemplate[8],width,height);
width=size[0];height=size[1];com.yahoo.go.skinui.ImageHolder image=buildImageHolder(imageTemplate,width,height,infoText,true,false,false);
// The {I:n} index equals the position the image is about to take in images. A missing image leaves
// no marker.
if(image==null){return;}image.setAutoResizeAfterLoading(false);formatted.append("{I:").append(images.size()).append('}');
// data[3] sets visibility only when present; a null leaves the spacer's default.
images.addElement((object)image);}private void renderContentTypeSpacer(com.yahoo.go.skinui.Layout layout,javaNet.util.Vector elements,object[] data){javaNet.lang.Integer position=(javaNet.lang.Integer)data[2];
javaNet.lang.Boolean visible=(javaNet.lang.Boolean)data[3];com.yahoo.go.skinui.SpacerControl spacer=new com.yahoo.go.skinui.SpacerControl();
if(visible!=(javaNet.lang.Boolean)null){spacer.setVisibility(visible.booleanValue());
}if(position!=(javaNet.lang.Integer)null&&position.intValue()==2096){layout.setFixedComponent(spacer);
}else{layout.addChild(spacer);}}private void renderContentTypeRating(com.yahoo.go.skinui.Layout layout,javaNet.util.Vector elements,object[] data){javaNet.lang.Integer position=(javaNet.lang.Integer)data[2];
string rating=(string)data[3];string scale=(string)data[4];object[] part=SearchManager2.createRatingPart(rating,scale,0,false);
com.yahoo.go.skinui.FTIControl control=new com.yahoo.go.skinui.FTIControl((string)part[0],(com.yahoo.go.skinui.ImageHolder[])part[1],0,-1,0);
if(position!=(javaNet.lang.Integer)null&&position.intValue()==2096){layout.setFixedComponent(control);
}else{layout.addChild(control);
}}private void renderContentTypeGrid(com.yahoo.go.skinui.Layout layout,javaNet.util.Vector elements,object[] data,javaNet.util.Vector itemReference){javaNet.lang.Integer position=(javaNet.lang.Integer)data[2];
int gridFlags=((javaNet.lang.Integer)data[3]).intValue();
javaNet.util.Vector items=(javaNet.util.Vector)data[4];object[] moreAction=(object[])data[5];
bool focusable=!((gridFlags&2)==0);
bool withDetails=!((gridFlags&1)==0);
bool smallThumbs=!((gridFlags&4)==0);
int thumbWidth=smallThumbs?com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ:com.yahoo.go.skinui.ResolutionSkinData.Width_LISQ;
int thumbHeight=smallThumbs?com.yahoo.go.skinui.ResolutionSkinData.Width_RISQ:com.yahoo.go.skinui.ResolutionSkinData.Height_LISQ;
// At most one page of results is shown, or two pages' worth for small thumbnails.
int count=System.Math.Min(items.size(),GRID_RESULTS_PER_PAGE*(smallThumbs?2:1));
com.yahoo.go.skinui.ImageHolder[] thumbs=new com.yahoo.go.skinui.ImageHolder[count];
string[] labels=new string[count];
int[] actionIds=new int[count];
object[] itemAttributes=new object[count];int index;
object[] item;int itemType;
object[] action;object imageSource;
string label, subline;
javaNet.util.Vector pairs;
com.yahoo.go.skinui.ImageHolder thumb;
string markupFormat, moreLabel;javaNet.util.Vector morePairs;
int widgetFlags,columns,rows;
com.yahoo.go.skinui.ImageWidget widget;object[] attribute;
// Only item types 4 and 0 supply an action and an image. Other types leave both null.
for(index=0;index<count;index++){item=(object[])(object)items.elementAt(index);itemType=((javaNet.lang.Integer)item[0]).intValue();action=null;imageSource=null;label=null;subline=null;if(itemType==4){action=item;imageSource=action[5];pairs=(javaNet.util.Vector)action[6];label=SearchManager2.getValueForKey("label",pairs);subline=SearchManager2.getValueForKey("subline", pairs);
}else if(itemType==0){imageSource=item;
action=(object[])item[12];label=(string)item[7];
}if(label==null){label=com.yahoo.go.skinui.Str.t[1181];
}thumb=buildImageHolder(imageSource,thumbWidth,thumbHeight,null,true,true,false);if(thumb==null){thumb=new com.yahoo.go.skinui.ImageHolder("");
}thumbs[index]=thumb;actionIds[index]=4;
object[] targets=itemAttributes;int slot=index;attribute=new object[2];attribute[0]=action;attribute[1]=itemReference;
targets[slot]=attribute;
// With one detail line per info area, markup uses the "NLB1" format. Otherwise the format comes
// from action[7] and defaults to "NLB1SR1" when missing or empty.
if(withDetails){if(com.yahoo.go.skinui.ResolutionSkinData.Num_Details_For_InfoArea==1){labels[index]=SearchManager2.buildMarkup("NLB1",label,subline,0).ToString();
}else{markupFormat=action==null?null:(string)action[7];if(markupFormat==null||markupFormat.Length==0){markupFormat="NLB1SR1";}labels[index]=SearchManager2.buildMarkup(markupFormat,label,subline,0).ToString();
}}else{labels[index]=label;
}}moreLabel=null;if(moreAction!=null){morePairs=(javaNet.util.Vector)moreAction[6];moreLabel=SearchManager2.getValueForKey("label",morePairs);
}widgetFlags=2048;if(!withDetails){widgetFlags|=10;if(moreLabel==null){widgetFlags|=STATEFLAG_HIDE_MENU_GLOBAL;
moreLabel="";}}if(focusable){widgetFlags|=257;
}columns=smallThumbs?RallaLin.s_smallThumbsInRow:RallaLin.s_thumbsInRow;int fullRows=count/columns;int partialRow;
// rows = ceil(count / columns). For example, 7 items in 3 columns give 2 full rows + 1 partial = 3
// rows.
if(count%columns==0){partialRow=0;}else{partialRow=1;}rows=fullRows+partialRow;int widgetColumns=columns;
int widgetRows=rows;com.yahoo.go.skinui.ImageHolder[] widgetThumbs=thumbs;
string[] widgetLabels=labels;int[] widgetActionIds=actionIds;
object[] widgetAttributes=itemAttributes;string widgetMoreLabel=moreLabel;
int moreActionId=4;object[] moreAttribute;
// The "more" cell gets an attribute whenever a label exists, including the "" set above.
if(moreLabel!=null){attribute=new object[2];attribute[0]=moreAction;attribute[1]=itemReference;moreAttribute=attribute;}else{moreAttribute=null;
}widget=new com.yahoo.go.skinui.ImageWidget(widgetColumns,widgetRows,widgetThumbs,widgetLabels,widgetActionIds,widgetAttributes,widgetMoreLabel,moreActionId,moreAttribute,null,-1,-1,null,-1,-1,widgetFlags);
// Small thumbnails override both the cell size (CELL_RISQ) and the thumbnail size chosen above.
if(smallThumbs){widget.setThumbCellWidth(com.yahoo.go.skinui.ResolutionSkinData.Width_CELL_RISQ);
widget.setThumbCellHeight(com.yahoo.go.skinui.ResolutionSkinData.Height_CELL_RISQ);
widget.setThumbWidth(thumbWidth);widget.setThumbHeight(thumbHeight);
}if(position!=(javaNet.lang.Integer)null&&position.intValue()==2096){layout.setFixedComponent(widget);
}else{layout.addChild(widget);}}private void renderContentTypeSwitcher(com.yahoo.go.skinui.Layout layout,javaNet.util.Vector elements,object[] data){javaNet.lang.Integer position=(javaNet.lang.Integer)data[2];string arrows=(string)data[3];
string label=(string)data[4];object[] firstTarget=(object[])data[5];object[] secondTarget=(object[])data[6];
// The icons must be initialised before the right arrow's width is read below.
initializeIcons();javaNet.lang.StringBuffer markup=new javaNet.lang.StringBuffer(TICKET_SET_PREFERENCES);
// The left arrow is image 0 and the right arrow image 1. A negative X offset pulls the right arrow
// back by its width plus the margin.
if("lr".Equals(arrows)||"l".Equals(arrows)){markup.append("\u001BX:").append(2*com.yahoo.go.skinui.ResolutionSkinData.IMAGE_MARGIN).append("\u001B");markup.append("\u001BI:0\u001B");
}markup.append(" ").append(label);if("lr".Equals(arrows)||"r".Equals(arrows)){markup.append("\u001BX:-").append(2*com.yahoo.go.skinui.ResolutionSkinData.IMAGE_MARGIN+sm_arrowRightIcon.getWidth()).append("\u001B");markup.append("\u001BI:1\u001B");
}object[] targets=new object[2];if("lr".Equals(arrows)){targets[0]=firstTarget;
targets[1]=secondTarget;
}else if("l".Equals(arrows)){targets[0]=firstTarget;
}else if("r".Equals(arrows)){targets[1]=firstTarget;
}string text=markup.ToString();com.yahoo.go.skinui.FTIControl control;
// Both arrow icons are always passed, even when the markup uses only one. The control switches
// pages via ACTION_SWITCH_PAGE using the targets array, and link commands are cleared.
com.yahoo.go.skinui.ImageHolder[] icons=new com.yahoo.go.skinui.ImageHolder[2];icons[0]=sm_arrowLeftIcon;icons[1]=sm_arrowRightIcon;control=new com.yahoo.go.skinui.FTIControl(text,icons,0,-1,16385);control.setActionId(ACTION_SWITCH_PAGE);control.setAttribute(targets);control.setLinkCommands(null);
if(position!=(javaNet.lang.Integer)null&&position.intValue()==2096){layout.setFixedComponent(control);
}else{layout.addChild(control);}}private void renderContentTypeContactHeader(com.yahoo.go.skinui.Layout layout,javaNet.util.Vector elements,object[] data){javaNet.lang.Integer position=(javaNet.lang.Integer)data[2];
// Only "yid:" and "nsid:" ids are recognised, with the prefix (4 or 5 characters) stripped. Any
// other id adds nothing to the layout.
string contactId=(string)data[3];com.yahoo.go.pim.UID uid=null;if(!com.yahoo.go.util.Util.isEmpty(contactId)){if(contactId.StartsWith("yid:")){uid=com.yahoo.go.pim.UID.fromYID(contactId.Substring(4));
}else if(contactId.StartsWith("nsid:")){uid=com.yahoo.go.pim.UID.fromNSID(contactId.Substring(5));
}}if(uid!=null){com.yahoo.go.skinui.VirtualListRendererComponent renderer=new com.yahoo.go.skinui.VirtualListRendererComponent(4,false);
renderer.setAttribute(uid);if(position!=(javaNet.lang.Integer)null&&position.intValue()==2096){layout.setFixedComponent(renderer);
}else{layout.addChild(renderer);}}}}}
