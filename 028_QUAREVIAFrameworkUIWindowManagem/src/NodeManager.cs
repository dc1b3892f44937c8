/*
 * Keeps the window tree of a WinForms application and performs every change to it in this class: a
 * root node for the main form with an out-of-page node and a page collection under it, pages
 * holding frame nodes, and frames holding widget nodes. Frames and widgets come from factories
 * looked up by key in the IFactory passed to Initialize, so Initialize must run before any add
 * call. Adds, removals, moves and activations raise the matching event once the tree is updated.
 * Switching pages hides frames and then restores a saved Z order, which re-shows only the frames
 * on the active page or the out-of-page node. Widget creation can be put off until a frame is
 * first shown.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{

	public sealed class NodeManager : INodeManager, IPageManager, IFrameManager, IWidgetManager, IZOrderManager
	{

		#region Node navigation helpers

		/// <summary>
		/// Copies the node's current children into a new array, so callers can remove children
		/// while looping over the result. Array.CopyTo casts each element, so an
		/// InvalidCastException is thrown if any child is not a C.
		/// </summary>
		private C[] getChildren<C>(CompositeNode compositeNode) where C : Node
		{
			if ( compositeNode == null )
				throw new ArgumentNullException( "compositeNode" );
			Node[] childs = compositeNode.Childs;
			C[] collection = new C[ childs.Length ];
			childs.CopyTo( collection, 0 );
			return collection;
		}

		/// <summary>
		/// Returns the first direct child of the root that is a T, or null if there is none. The
		/// constructor adds exactly one OutOfPageNode and one PageCollectionNode, and the lookups
		/// of both rely on that.
		/// </summary>
		private T getRootChildByType<T>() where T : Node
		{
			T result = null;
			foreach (Node child in _rootNode.Childs)
			{
				result = child as T;
				if (result != null) return result;
			}
			return result;
		}

		public Node FindNodeByID(string id)
		{
			return findNodeByID(this.RootNode, id);
		}

		/// <summary>
		/// Depth-first, pre-order search that returns the first match. The node itself is tested
		/// before its children, and IDs are compared with string equality, so a null id matches a
		/// node whose ID is null.
		/// </summary>
		private Node findNodeByID(Node startNode, string id)
		{
			if ( startNode.ID == id )
				return startNode;

			Node result = null;
			CompositeNode compositeNode = startNode as CompositeNode;
			
			if ( compositeNode != null )
			{
				foreach ( Node child in compositeNode.Childs )
				{
					result = findNodeByID( child, id );
					if ( result != null ) break;
				}
			}
			return result;
		}

		#endregion

		#region Fields' declaration

		/// <summary>
		/// Fixed shape set by the constructor: the out-of-page node is child 0 and the page
		/// collection is child 1.
		/// </summary>
		private RootNode _rootNode;
		private IFactory _factory;
		/// <summary>
		/// Overwritten by addFrame with the main form's location, or with the new frame's location
		/// when there is no main form.
		/// </summary>
		private Point _startLocation = new Point( 40, 40 );
		/// <summary>
		/// Cascade step for the next new frame. It runs 0 to 4 and then wraps back to 0 (see
		/// addFrame).
		/// </summary>
		private int _startLocationCounter;
		private readonly int _startLocationCounterMax = 5;
		private readonly int _locationOffsetX = 10;
		private readonly int _locationOffsetY = 10;

		#endregion
		
		#region Construction/Destruction
		
		public NodeManager()
		{
			_rootNode = new RootNode( this );
			_rootNode.AddChild( new OutOfPageNode( this ) );
			_rootNode.AddChild( new PageCollectionNode( this ) );
		}

		/// <summary>
		/// Must run before any frame or widget is added, because both go through _factory. It also
		/// activates the main form when one is given.
		/// </summary>
		public void Initialize( IFactory factory, Form mainForm )
		{
			_rootNode.SetForm( mainForm );
			this._factory = factory;
			initializeZOrder();
		}
		
		/// <summary>
		/// Runs in teardown order: out-of-page frames are removed first, then all pages (which
		/// removes their frames and widgets). The factory and main form are released last, so no
		/// add call will work after this.
		/// </summary>
		public void Shutdown()
		{
			deinitializeZOrder();
			RemoveAllFrames( this.OutOfPage );
			RemoveAllPages();
			_factory = null;
			_rootNode.SetForm( null );
		}
		
		public RootNode RootNode
		{
			get { return this._rootNode; }
		}

		#endregion
		
		#region INodeManager Members

		#region Helper methods

		/// <summary>
		/// Walks up from the node itself, so passing a PageNode returns that same node. Returns
		/// null if the node has no page ancestor or is not in the tree.
		/// </summary>
		public PageNode FindPage( Node node )
		{
			if ( node == null )
				throw new System.ArgumentNullException( "node" );
			return findParentOfType<PageNode>( node );
		}

		public FrameNode FindFrame( Node node )
		{
			if ( node == null )
				throw new System.ArgumentNullException( "node" );
			return findParentOfType<FrameNode>( node );
		}

		public Node GetParent( Node node )
		{
			if ( node == null )
				throw new System.ArgumentNullException( "node" );
			return findParentNode( _rootNode, node );
		}

		/// <summary>
		/// Looks only at the direct children of the page's frames and returns the first widget with
		/// a matching ID. The foreach casts each frame child to WidgetNode.
		/// </summary>
		public WidgetNode GetLastActiveWidgetNodeOnPageByID( PageNode page, string lastActiveWidgetOnPageID )
		{
			foreach(FrameNode frame in page.Frames)
			{
				foreach(WidgetNode widget in frame.Childs)
				{
					if( widget.ID == lastActiveWidgetOnPageID )
					{
						return widget;
					}
				}
			}
			return null;
		}

		#region Hierarchy navigation

		/// <summary>
		/// Returns the node itself when it is already a T. Otherwise it climbs one parent at a time
		/// until it finds a T or runs out of parents. Each step calls GetParent, which searches the
		/// whole tree from the root again.
		/// </summary>
		private T findParentOfType<T>(Node node) where T : Node
		{
			if ( node == null )
				throw new ArgumentNullException( "node" );

			T result = node as T;

			while ( result == null )
			{
				node = GetParent( node );
				if ( node == null )
					break;
				result = node as T;
			}
			return result;
		}

		/// <summary>
		/// Returns null when asked for the parent of the root itself or of a node that is not in
		/// the tree. Direct children are checked at each level before recursing.
		/// </summary>
		private Node findParentNode( Node root, Node node )
		{
			if ( root == null )
				throw new System.ArgumentNullException( "root" );
			if ( node == null )
				throw new System.ArgumentNullException( "node" );
			if( root == node )
				return null;

			Node result = null;

			foreach ( Node child in root.Childs )
			{
				if ( child == node )
					return root;
				result = findParentNode( child, node );
				if ( result != null )
					break;
			}
			return result;
		}

		#endregion

		#endregion

		#region Frame Methods

		#region Add\RemoveFrame

		public FrameNode AddFrame( string factoryKey, PageNode pageNode )
		{
			return addFrame( new FrameNode( this ), factoryKey, pageNode );
		}

		public FrameNode AddFrame( string factoryKey, PageNode pageNode, string nodeId )
		{
			return addFrame( new FrameNode( this, nodeId ), factoryKey, pageNode );
		}

		/// <summary>
		/// The frame is wired up in a fixed order. The factory creates it (any exception is wrapped
		/// as InvalidOperationException, and a null result returns null with nothing added). Its
		/// Form must be non-null, then it is owned by the main form, given a caption, added to the
		/// page and positioned. FrameAdded is raised last.
		/// </summary>
		private FrameNode addFrame( FrameNode frameNode, string factoryKey, PageNode pageNode )
		{
			if ( factoryKey == null )
				throw new System.ArgumentNullException( "factoryKey" );
			if ( pageNode == null )
				throw new System.ArgumentNullException( "pageNode" );
			IWidgetFactory factory = _factory.GetFactory( factoryKey );
			IFrame iframe = null;
			try
			{
				iframe = factory.CreateFrame();
			}
			catch(Exception ex)
			{
				throw new InvalidOperationException("Cannot create frame", ex);
			}
			if ( iframe == null ) return null;

			frameNode.Frame = iframe;
			if ( frameNode.Form == null )
				throw new System.InvalidOperationException(
					"Factory with key <" + factoryKey +
					"> has created an invalid FrameNode: FrameNode.Form cannot be null."
				);
			subscribeOnFrameNodeEvents( frameNode );
			// As an owned form, the frame stays above the main form and minimizes together with
			// it.
			frameNode.Form.Owner = this.RootNode.Form;
			frameNode.Form.BringToFront();
			frameNode.Frame.CaptionOfFrame = _factory.GetFactory(factoryKey).CreateCaption();
			// Must run after the caption is assigned just above, since it subscribes to that
			// caption's events.
			frameNode.SubscribeOnCaptionEvents();

			frameNode.Key = factoryKey;
			addFrameNodeToPageNodeChildrenCollection( pageNode, frameNode );
			if (this.RootNode.Form != null)
			{
				this._startLocation = this.RootNode.Form.DesktopLocation;
				// Post-increment: tempLocationCounter takes the old value. With the main form at
				// (100,50), the 1st to 5th frames get offsets 0 to 4. The third frame goes to
				// (100+25+2*10, 50+35+2*10) = (145,105). After the fifth, the counter equals the
				// max, is reset below, and the sixth frame starts again at offset 0.
				int tempLocationCounter = (_startLocationCounter >= _startLocationCounterMax) ? 0 : _startLocationCounter++;
				frameNode.Frame.Form.DesktopLocation =
					new Point(
						_startLocation.X + 25 + tempLocationCounter * this._locationOffsetX,
						_startLocation.Y + 35 + tempLocationCounter * this._locationOffsetY
					);
				if (_startLocationCounter == this._startLocationCounterMax)
				{
					_startLocationCounter = 0;
				}
			}
			else
			{
				_startLocation = frameNode.Form.DesktopLocation;
			}
			onFrameAdded( frameNode );
			return frameNode;
		}

		public void RemoveFrame( FrameNode frameNode )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			RemoveFrame( frameNode, true );
		}

		/// <summary>
		/// With shoudClose false, the widgets are detached without disposing their controls and the
		/// form is left open. Events are unsubscribed first so the frame no longer reacts while it
		/// is being torn down. FrameRemoved is raised only if the frame still had a parent in the
		/// tree.
		/// </summary>
		internal void RemoveFrame( FrameNode frameNode, bool shoudClose )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			unsubscribeFromFrameNodeEvents( frameNode );
			frameNode.UnsubscribeFromCaptionEvents();
			RemoveAllWidgets( frameNode, shoudClose );
			
			if ( shoudClose && frameNode.Frame != null && frameNode.Frame.Form != null && frameNode.Frame.Form.IsHandleCreated )
				frameNode.Frame.Form.Close();
			
			Node parentNode = GetParent( frameNode );
			if ( parentNode != null )
			{
				parentNode.RemoveChild( frameNode );
				onFrameRemoved( frameNode );
			}
		}

		#endregion
		
		#region RemoveAllFrames

		/// <summary>
		/// Iterates over a copy of the children, because each RemoveFrame changes the page's child
		/// list.
		/// </summary>
		public void RemoveAllFrames( PageNode page )
		{
			if ( page == null )
				throw new System.ArgumentNullException( "page" );

			foreach ( FrameNode frame in getChildren<FrameNode>( page ) )
				RemoveFrame( frame );
		}

		#endregion
		
		#region GetFramesOnPage

		public FrameNode[] GetFramesOnPage( PageNode pageNode )
		{
			if ( pageNode == null )
				throw new System.ArgumentNullException( "pageNode" );
			return getChildren<FrameNode>( pageNode );
		}

		#endregion
		
		#region ActiveFrame/LastActiveFrame

		private FrameNode _activeFrame;
		public  FrameNode ActiveFrame
		{
			get{ return _activeFrame; }
		}

		private FrameNode _lastActiveFrame;
		public  FrameNode LastActiveFrame
		{
			get{ return _lastActiveFrame; }
		}

		#endregion

		#region Visible Frames and Forms

		/// <summary>
		/// Out-of-page frames come first, then those of the active page. Frames on other pages are
		/// left out. The copy casts every child to FrameNode.
		/// </summary>
		public FrameNode[] GetVisibleFrames
		{
			get
			{
				Node[] outOfPageChilds = this.OutOfPage.Childs;
				Node[] activePageChilds = activePageChildren;
				FrameNode[] resultFrameNodes = new FrameNode[ outOfPageChilds.Length + activePageChilds.Length ];
				outOfPageChilds.CopyTo( resultFrameNodes, 0 );
				activePageChilds.CopyTo( resultFrameNodes, outOfPageChilds.Length );
				return resultFrameNodes;
			}
		}

		/// <summary>
		/// The array has one extra slot for the main form. When there is no main form, that last
		/// slot stays null. Child forms are not checked for null.
		/// </summary>
		public System.Windows.Forms.Form[] GetVisibleForms
		{
			get
			{
				int index = 0;
				Node[] outOfPageChilds = this.OutOfPage.Childs;
				Node[] activePageChilds = activePageChildren;
				System.Windows.Forms.Form[] resultForms = new System.Windows.Forms.Form[ outOfPageChilds.Length + activePageChilds.Length + 1 ];
				if(this.RootNode.Form != null)
					resultForms[index++] = this.RootNode.Form;
				foreach( FrameNode child in outOfPageChilds )
					resultForms[index++] = child.Form;
				foreach( FrameNode child in activePageChilds )
					resultForms[index++] = child.Form;
				return resultForms;
			}
		}

		/// <summary>
		/// Same traversal as AllFormNodes (main form, out-of-page frames, then every page's frames
		/// in page order), but it returns the forms, skips null ones, and covers hidden pages too.
		/// </summary>
		public System.Windows.Forms.Form[] AllForms
		{
			get
			{
				List<Form> result = new List<Form>();
				if (this.RootNode.Form != null)
				{
					result.Add(this.RootNode.Form);
				}
				foreach (FormNode formNode in GetFramesOnPage(this.OutOfPage))
				{
					if(formNode.Form != null)
					{
						result.Add(formNode.Form);
					}
				}
				foreach (PageNode pageNode in this.Pages)
				{
					foreach (FormNode formNode in GetFramesOnPage(pageNode))
					{
						if(formNode.Form != null)
						{
							result.Add(formNode.Form);
						}
					}
				}
				return result.ToArray();
			}
		}

		#endregion

		#region MoveFrameOnPage

		/// <summary>
		/// Does nothing unless the frame currently sits directly under a PageNode. Adding it to the
		/// target page resets its out-of-page flag to match the new page.
		/// </summary>
		public void MoveFrameOnPage( PageNode pageNode, FrameNode frameNode )
		{
			PageNode activePageNode = GetParent( frameNode ) as PageNode;
			if ( activePageNode != null )
			{
				activePageNode.RemoveChild( frameNode );
				addFrameNodeToPageNodeChildrenCollection( pageNode, frameNode );
				onFrameMovedToPage( activePageNode, pageNode, frameNode );
			}
		}

		#endregion

		#region FrameActivate/Deactivate

		public event FrameAddedEventHandler		FrameAdded;
		public event FrameRemovedEventHandler	FrameRemoved;
		public event FrameActivatedEventHandler	FrameActivated;
		public event FrameDeactivatedEventHandler	FrameDeactivated;
		/// <summary>
		/// A frame that is neither out of page nor on the active page is silently ignored. For a
		/// frame that has widgets, its remembered active widget is re-focused before FrameActivated
		/// is raised.
		/// </summary>
		public void ActivateFrameNode( FrameNode frameNode )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			if( !isFrameNodeFromVisibleCollection( frameNode ) )
				return;

			frameNode.Activate();
			if( frameNode.Childs.Length != 0 )
			{
				WidgetNode widgetNode = this.ActiveWidget( frameNode );
				if ( widgetNode != null )
					ActivateWidgetNode( widgetNode );
			}
			onActivateFrameNode( frameNode );
		}

		public void DeactivateFrameNode( FrameNode frameNode )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			onDeactivateFrameNode( frameNode );
		}

		private void onActivateFrameNode( FrameNode frameNode )
		{
			// Both fields are set here, but deactivation clears only _activeFrame. So
			// LastActiveFrame keeps the most recently activated frame after focus leaves all
			// frames.
			_activeFrame = frameNode;
			_lastActiveFrame = frameNode;
			if ( FrameActivated != null )
				FrameActivated( this, new FrameActivatedEventArgs( frameNode ) );
		}

		private void onDeactivateFrameNode( FrameNode frameNode )
		{
			_activeFrame = null;
			if (FrameDeactivated != null)
				FrameDeactivated(this, new FrameDeactivatedEventArgs(frameNode));
		}

		private void onFrameAdded( FrameNode frameNode )
		{
			if ( FrameAdded != null ) FrameAdded( this, new FrameAddedEventArgs( frameNode ) );
		}
		
		private void onFrameRemoved( FrameNode frameNode )
		{
			if ( FrameRemoved != null ) FrameRemoved( this, new FrameRemovedEventArgs( frameNode ) );
		}

		private bool isFrameNodeFromVisibleCollection( FrameNode frameNode )
		{
			foreach ( FrameNode node in this.GetVisibleFrames )
				if ( node == frameNode )
					return true;
			return false;
		}
		#endregion
		
		#region Private part

		private Node[] activePageChildren
		{
			get
			{
				if( _activePage == null )
					return new Node[0];
				return _activePage.Childs;
			}
		}

		private void subscribeOnFrameNodeEvents( FrameNode frameNode )
		{
			frameNode.Shown += new EventHandler(frameNode_Shown);
		}

		private void unsubscribeFromFrameNodeEvents( FrameNode frameNode )
		{
			frameNode.Shown -= new EventHandler(frameNode_Shown);
		}

		/// <summary>
		/// Fires when a frame is shown. It creates any widgets whose creation was deferred
		/// (linkWidget skips those that already exist). Widgets flagged WaitsForActivation are
		/// activated, and so is the only widget when the frame has just one. The form size is
		/// captured first and put back in finally so that adding widgets cannot leave the frame
		/// resized. Layout is suspended throughout.
		/// </summary>
		private void frameNode_Shown(object sender, EventArgs e)
		{
			FrameNode frameNode = (FrameNode) sender;
			frameNode.Form.SuspendLayout();
			Size formSize = frameNode.Form.Size;
			try
			{
				foreach (WidgetNode node in frameNode.Childs)
				{
					linkWidget(frameNode, node);
					if ( node.Widget != null )
						if ( node.WaitsForActivation || frameNode.Childs.Length == 1 )
							ActivateWidgetNode( node );
				}
			}
			finally
			{
				if (frameNode.Form != null)
				{
					frameNode.Form.Size = formSize;
					frameNode.Form.ResumeLayout(true);
				}
			}
		}

		private void addFrameNodeToPageNodeChildrenCollection( PageNode pageNode, FrameNode frameNode )
		{
			if ( pageNode == null )
				throw new System.ArgumentNullException( "pageNode" );
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			if ( frameNode.Form == null )
				throw new System.ArgumentException( "FrameNode.Form must be not null" );

			pageNode.AddChild( frameNode );
			// The flag is recomputed on every add, so moving a frame between pages keeps it
			// accurate.
			frameNode.Frame.IsFrameBelongsToOutOfPage = ( pageNode is OutOfPageNode );
		}

		#endregion

		#endregion
		
		#region Page Methods

		#region SessionDestails

		private int _pageCounter;

		public int SequenceMaxPageID
		{
			get
			{
				return _pageCounter;
			}
			set
			{
				_pageCounter = value;
			}
		}

		#endregion

		#region AddPage

		public PageNode AddPage()
		{
			return addPage( new TabPageNode( this ) );
		}

		public PageNode AddPage( string nodeId )
		{
			return addPage( new TabPageNode( this, nodeId ) );
		}

		/// <summary>
		/// The name is generated before the page joins the collection. PageAdded is raised before
		/// the page becomes active, so handlers see it as added but not yet active.
		/// </summary>
		private PageNode addPage( TabPageNode pageNode )
		{
			PageCollectionNode pageCollection = getRootChildByType<PageCollectionNode>();
			pageNode.Text = autoGeneratePageName();
			pageCollection.AddChild( pageNode );
			onPageAdded( pageNode );
			this.ActivePage = pageNode;
			return pageNode;
		}

		#endregion
		
		#region RemovePage

		public void RemovePage( PageNode pageNode )
		{
			if ( pageNode == null )
				throw new System.ArgumentNullException( "pageNode" );

			PageCollectionNode pageCollection = getRootChildByType<PageCollectionNode>();
			RemoveAllFrames( pageNode );
			pageCollection.RemoveChild( pageNode );
			onPageRemoved( pageNode );
			// With no pages left, numbering restarts and the next new page is named "Page 1".
			if( Pages.Length == 0 )
				_pageCounter = 0;
		}

		#endregion

		#region RemoveAllPages

		/// <summary>
		/// Pages returns a fresh array, so removing pages while looping over it is allowed.
		/// </summary>
		public void RemoveAllPages()
		{
			foreach ( PageNode page in this.Pages )
				RemovePage( page );
		}

		#endregion

		#region RenamePage
		
		public void RenamePage( PageNode pageNode, string name )
		{
			if ( pageNode == null )
				throw new System.ArgumentNullException( "pageNode" );
			if ( name == null )
				throw new System.ArgumentNullException( "name" );
			// An unchanged name raises no PageNameChanged event.
			if ( pageNode.Text == name )
				return;
			pageNode.Text = name;
			onPageNameChanged( pageNode );
		}

		#endregion

		#region MovePage
		
		public void MovePage( PageNode pageNode, int newIndex)
		{
			if ( pageNode == null )
				throw new System.ArgumentNullException( "pageNode" );
			PageCollectionNode root = getRootChildByType<PageCollectionNode>();
			// MoveChild returns the page's previous index. PageMoved is raised only when the
			// position really changed.
			int oldIndex = root.MoveChild(pageNode, newIndex);
			if (oldIndex != newIndex) onPageMoved(pageNode, oldIndex, newIndex);
		}

		#endregion

		#region SuspendModeHelpers
		
		/// <summary>
		/// Nesting depth of SuspendPageActivation calls. Only the outermost suspend and the
		/// matching final resume do any work.
		/// </summary>
		private uint _suspendPageActivationCounter = 0;
		/// <summary>
		/// First page switched away from while suspended. Its PageDeactivated event is held back
		/// until resume.
		/// </summary>
		private PageNode _deactivatedPageInSuspendMode = null;
		private bool _isFirstActivationInSuspendMode = false;

		public void SuspendPageActivation()
		{
			// The Z order is saved only on the outermost suspend, and the next page switch is
			// marked as the first one in this suspension. Arithmetic is checked, so overflow
			// throws OverflowException.
			if ( checked(_suspendPageActivationCounter++) == 0 )
			{
				_isFirstActivationInSuspendMode = true;
				SaveZOrder();
			}
		}

		public void ResumePageActivation()
		{
			// Checked decrement: calling resume with the counter already at 0 throws
			// OverflowException instead of wrapping. On the last resume, the held-back
			// deactivation is raised once, the active page's frames are hidden, and RestoreZOrder
			// re-shows the visible ones (it does so only when the counter is 0). PageActivated
			// then fires for the final page.
			if ( checked(--_suspendPageActivationCounter) == 0 )
			{
				onPageDeactivated( _deactivatedPageInSuspendMode ); _deactivatedPageInSuspendMode = null;
				updateChildrenForPage(_activePage);
				RestoreZOrder();
				onPageActivated( _activePage );
			}
		}

		#endregion

		#region Active Page Wokrkflow

		private PageNode _activePage;

		public PageNode ActivePage
		{
			get
			{
				return _activePage;
			}
			set
			{
				// Only a TabPageNode or null may become active. Assigning the current page again
				// does nothing and raises no event.
				if ( !( value is TabPageNode ) && value != null )
					throw new System.NotSupportedException( "ActvePage must be a type TabPageNode only." );
				if ( _activePage == value )
					return;
				try
				{
					// Raised before any state changes, with the new page first and the old page
					// second.
					onActivePageActivation( value, _activePage );
					if ( _suspendPageActivationCounter == 0 )
					{
						SaveZOrder();
						// Both the old and the new page's frames are hidden here. RestoreZOrder
						// then sets Visible back to true only for frames on the new active page or
						// the out-of-page node, in their saved stacking order.
						updateChildrenForPage( _activePage );
						onPageDeactivated( _activePage );
						this._activePage = value;
						updateChildrenForPage(this._activePage);
						RestoreZOrder();
					}
					else
					{
						// While suspended, only the first switch records the page being left.
						// Later switches in the same suspension just hide and swap, so resume
						// reports a single deactivation of the original page.
						if ( _isFirstActivationInSuspendMode )
						{
							_deactivatedPageInSuspendMode = _activePage;
							_isFirstActivationInSuspendMode = false;
						}
						updateChildrenForPage( _activePage );
						this._activePage = value;
						// The return still runs the finally block, so PageActivated is raised for
						// the new page even while suspended.
						return;
					}
				}
				finally
				{
					// Runs even if a handler above throws, reporting whichever page is current at
					// that point.
					onPageActivated( _activePage );
				}
			}
		}

		#endregion

		#region Navigational properties

		public PageNode OutOfPage
		{
			get{ return getRootChildByType<OutOfPageNode>(); }
		}

		public PageNode[] Pages
		{
			get{ return getChildren<PageNode>( getRootChildByType<PageCollectionNode>() ); }
		}

		/// <summary>
		/// Index 0 is always the out-of-page node, followed by the tab pages in collection order.
		/// </summary>
		public PageNode[] AllPages
		{
			get
			{
				PageCollectionNode pageCollectionNode = getRootChildByType<PageCollectionNode>();
				PageNode[] nodes = new PageNode[ pageCollectionNode.Childs.Length + 1 ];
				nodes[ 0 ] = this.OutOfPage;
				pageCollectionNode.Childs.CopyTo( nodes, 1 );
				return nodes;
			}
		}

		#endregion

		#region Page Events

		public event PageAddedEventHandler				PageAdded;
		public event PageRemovedEventHandler			PageRemoved;
		public event ActivePageActivationEventHandler	ActivePageActivation;
		public event PageActivatedEventHandler			PageActivated;
		public event PageDeactivatedEventHandler		PageDeactivated;
		public event PageNameChangedEventHandler		PageNameChanged;
		public event FrameMovedToPageEventHandler		FrameMovedToPage;
		public event PageMovedEventHandler              PageMoved;

		private void onPageAdded( PageNode pageNode )
		{
			if ( PageAdded != null ) PageAdded( this, new PageAddedEventArgs( pageNode ) );
		}

		private void onPageRemoved( PageNode pageNode )
		{
			if ( PageRemoved != null ) PageRemoved( this, new PageRemovedEventArgs( pageNode ) );
		}

		private void onPageMoved(PageNode pageNode, int oldIndex, int newIndex)
		{
			if ( PageMoved != null ) PageMoved( this, new PageMovedEventArgs( pageNode, oldIndex, newIndex) );
		}

		private void onActivePageActivation( PageNode newActivePageNode, PageNode activePageNode )
		{
			if ( ActivePageActivation != null ) ActivePageActivation( this, new ActivePageActivationEventArgs( newActivePageNode, activePageNode ) );
		}

		private void onPageActivated( PageNode pageNode )
		{
			if ( pageNode != null && PageActivated != null ) PageActivated( this, new PageActivatedEventArgs( pageNode ) );
		}
		
		private void onPageDeactivated( PageNode pageNode )
		{
			if ( pageNode != null && PageDeactivated != null ) PageDeactivated( this, new PageDeactivatedEventArgs( pageNode ) );
		}

		private void onPageNameChanged( PageNode pageNode )
		{
			if ( PageNameChanged != null ) PageNameChanged( this, new PageNameChangedEventArgs( pageNode ) );
		}
		
		private void onFrameMovedToPage( PageNode startPageNode, PageNode destinationPageNode, FrameNode frameNodeToMove )
		{
			// The event args take the destination page first and the start page second, the
			// reverse of this method's parameters.
			if ( FrameMovedToPage != null ) FrameMovedToPage( this, new FrameMovedToPageEventArgs( destinationPageNode, startPageNode, frameNodeToMove ) );
		}

		#endregion

		#region Private part

		private string autoGeneratePageName()
		{
			// Pre-increment, so the first page after a reset is "Page 1".
			return "Page " + (++_pageCounter).ToString();
		}

		private void updateChildrenForPage( PageNode page )
		{
			updateChildrenForPage( page, false );
		}

		/// <summary>
		/// Each frame's form is brought to front after its visibility is set. Callers in this class
		/// use the one-argument overload, which hides the frames, and leave re-showing to
		/// RestoreZOrder.
		/// </summary>
		private void updateChildrenForPage( PageNode page, bool visibility )
		{
			if ( page == null )
				return;
			foreach ( Node child in page.Childs )
			{
				FrameNode frame = child as FrameNode;
				if ( frame != null )
				{
					frame.Frame.Visible = visibility;
					frame.Form.BringToFront();
				}
			}
		}

		#endregion

		#endregion

		#region Widget Methods

		#region AddWidget

		public WidgetNode AddWidget( FrameNode frameNode )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode", "A FrameNode instance to to link with a new widget must be not null" );

			return doAddWidget(frameNode, null, null);
		}

		/// <summary>
		/// Adds an already-built widget, so no factory creation happens. The widget must pass the
		/// factory's type check for the frame's key, and it is activated at once.
		/// </summary>
		public WidgetNode AddWidget( IWidget widget, FrameNode frameNode )
		{
			WidgetNode widgetNode = checkFrameNodeCreateWidgetNode( frameNode, widget, null );
			
			frameNode.AddChild( widgetNode );
			linkFrameCaptionWidgetNodesAndFinishWidgetNodeCreation( frameNode, widgetNode );
			return widgetNode;
		}

		/// <summary>
		/// The xml is stored as the widget's state and handed to the factory's CreateWidget(state).
		/// </summary>
		public WidgetNode AddWidget( FrameNode frameNode, string xml )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode", "A FrameNode instance to to link with a newly created Widget must be not null" );
			if ( xml == null )
				throw new System.ArgumentNullException( "xml", "A state must be not null to successfuly restore Widget" );
			
			return doAddWidget( frameNode, xml, null );
		}

		public WidgetNode AddWidget( FrameNode frameNode, string xml, string nodeId )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode", "A FrameNode instance to to link with a newly created Widget must be not null" );
			if ( xml == null )
				throw new System.ArgumentNullException( "xml", "A state must be not null to successfuly restore Widget" );
			if ( nodeId == null )
				throw new System.ArgumentNullException( "nodeId", "A nodeId must be not null to successfuly restore Widget" );
			return doAddWidget( frameNode, xml, nodeId );
		}

		#endregion
		
		#region RemoveWidget

		public void RemoveWidget( WidgetNode widgetNode )
		{
			if ( widgetNode == null )
				throw new System.ArgumentNullException( "widgetNode" );
			RemoveWidget( widgetNode, true );
		}

		/// <summary>
		/// With shoudClose false, the node is detached but the widget stays in the frame and its
		/// control is not disposed. WidgetRemoved is raised only when the node has a frame
		/// ancestor.
		/// </summary>
		internal void RemoveWidget( WidgetNode widgetNode, bool shoudClose )
		{
			FrameNode frameNode = findParentOfType<FrameNode>( widgetNode );
			if ( frameNode != null )
			{
				frameNode.RemoveChild( widgetNode );

				if ( shoudClose )
				{
					IWidget widget = widgetNode.Widget;
					if ( widget != null )
					{
						
						frameNode.Frame.RemoveWidiget(widget);
						if ( widget.Control != null && ! widget.Control.IsDisposed )
							widget.Control.Dispose();
					}
				}
				onWidgetRemoved( widgetNode );
			}
		}

		#endregion
		
		#region RemoveAllWidgets

		public void RemoveAllWidgets( FrameNode frameNode)
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			RemoveAllWidgets( frameNode, true );
		}

		/// <summary>
		/// Iterates over a copy of the children because each removal changes them.
		/// </summary>
		internal void RemoveAllWidgets( FrameNode frameNode, bool shoudClose )
		{
			foreach ( WidgetNode node in getChildren<WidgetNode>( frameNode ) )
				RemoveWidget( node, shoudClose );
		}

		#endregion

		#region ActiveWidget

		public WidgetNode ActiveWidget( FrameNode frameNode )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			return findActiveWidget( frameNode );
		}

		#endregion
		
		#region GetWidgets

		/// <summary>
		/// Compares by reference and returns null when no node in the frame holds that widget.
		/// </summary>
		public WidgetNode GetWidgetNode( FrameNode frameNode, IWidget widget )
		{
			foreach ( WidgetNode node in GetWidgets(frameNode) )
			{
				if ( node.Widget == widget )
					return node;
			}
			return null;
		}
		
		public WidgetNode[] GetWidgets( FrameNode frameNode )
		{
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );
			return getChildren<WidgetNode>( frameNode );
		}

		#endregion

		#region Activate\DeactivateWidget

		/// <summary>
		/// A node whose widget is not created yet (lazy init) is only flagged. frameNode_Shown
		/// activates it once the widget exists. The parent cast throws InvalidCastException if the
		/// parent is not a FrameNode.
		/// </summary>
		public void ActivateWidgetNode( WidgetNode widgetNode )
		{
			if ( widgetNode == null )
				throw new System.ArgumentNullException( "widgetNode" );

			if( widgetNode.Widget == null )
			{
				widgetNode.WaitsForActivation = true;
				return;
			}
			else
			{
				widgetNode.WaitsForActivation = false;
			}
			
			FrameNode frameNode = (FrameNode)GetParent( widgetNode );
			if ( frameNode != null )
			{
				// The frame's ActiveWidget is set before the Control check, so it stays set even
				// when that check throws.
				frameNode.ActiveWidget = widgetNode;
				if ( widgetNode.Widget.Control == null )
					throw new System.ArgumentException( "IWidget implementaion and it's Control must be not null" );
				widgetNode.Widget.Control.Focus();
				onWidgetActivated( widgetNode );
			}
		}

		/// <summary>
		/// A null node is ignored here rather than rejected. Only the frame's ActiveWidget is
		/// cleared; keyboard focus is not moved.
		/// </summary>
		public void DeactivateWidgetNode( WidgetNode widgetNode )
		{
			if ( widgetNode == null )
				return;
			FrameNode frameNode = (FrameNode)GetParent( widgetNode );
			if ( frameNode != null )
			{
				frameNode.ActiveWidget = null;
				onWidgetDeactivated( widgetNode );
			}
		}

		#endregion
		
		#region Widget Events

		public event WidgetAddedEventHandler			WidgetAdded;
		public event WidgetRemovedEventHandler			WidgetRemoved;
		public event WidgetActivatedEventHandler		WidgetActivated;
		public event WidgetDeactivatedEventHandler		WidgetDeactivated;
		public event WidgetInitEventHandler				WidgetInit;
		public event WidgetCreationErrorEventHandler	WidgetCreationError;
		
		#endregion

		#region Private part

		/// <summary>
		/// Validation runs only for a supplied widget, using the factory registered under the
		/// frame's key. The new node always inherits the frame's Key so that later creation uses
		/// the same factory.
		/// </summary>
		private WidgetNode checkFrameNodeCreateWidgetNode( FrameNode frameNode, IWidget widget, string nodeId )
		{			
			if ( frameNode == null )
				throw new System.ArgumentNullException( "frameNode" );

			WidgetNode widgetNode;
			if(widget != null)
			{
				if ( ! _factory.GetFactory( frameNode.Key ).ValidateWidgetType( widget ) )
					throw new System.ArgumentException( "Widget must be an appropriate type!" );

				widgetNode = createWidgetNode( nodeId );
				widgetNode.Widget = widget;
			}
			else
			{
				widgetNode = createWidgetNode( nodeId );
			}
			widgetNode.Key = frameNode.Key;
			return widgetNode;
		}

		private WidgetNode createWidgetNode( string nodeId )
		{
			if ( nodeId == null )
			{
				return new WidgetNode( this );
			}
			else
			{
				return new WidgetNode( this, nodeId );
			}
		}

		/// <summary>
		/// Final step for every widget: it shares the frame's caption and joins the frame. Then
		/// WidgetInit, WidgetAdded and activation follow, in that order.
		/// </summary>
		private void linkFrameCaptionWidgetNodesAndFinishWidgetNodeCreation( FrameNode frameNode, WidgetNode widgetNode )
		{
			widgetNode.Widget.Caption = frameNode.Frame.CaptionOfFrame;
			if ( frameNode.Frame != null )
				frameNode.Frame.AddWidget( widgetNode.Widget );
			onWidgetInit( frameNode, widgetNode );
			onWidgetAdded( widgetNode );
			ActivateWidgetNode( widgetNode );
		}

		private WidgetNode findActiveWidget( FrameNode frameNode )
		{
			return frameNode.ActiveWidget;
		}

		private void onWidgetAdded( WidgetNode widgetNode )
		{
			if ( WidgetAdded != null ) WidgetAdded( this, new WidgetAddedEventArgs( widgetNode ) );
		}

		private void onWidgetRemoved( WidgetNode widgetNode )
		{
			if ( WidgetRemoved != null ) WidgetRemoved( this, new WidgetRemovedEventArgs( widgetNode ) );
		}

		private void onWidgetActivated( WidgetNode widgetNode )
		{
			if ( WidgetActivated != null ) WidgetActivated( this, new WidgetActivatedEventArgs( widgetNode ) );
		}
		
		private void onWidgetDeactivated( WidgetNode widgetNode )
		{
			if ( WidgetDeactivated != null ) WidgetDeactivated( this, new WidgetDeactivatedEventArgs( widgetNode ) );
		}
		
		private void onWidgetInit( FrameNode frameNode, WidgetNode widgetNode )
		{
			if ( WidgetInit != null ) WidgetInit( this, new WidgetInitEventArgs( frameNode, widgetNode ) );
		}

		private void onWidgetCreationError(FrameNode frameNode, Exception ex)
		{
			if ( WidgetCreationError != null ) WidgetCreationError( this, new WidgetCreationErrorEventArgs( frameNode, ex ) );
		}

		/// <summary>
		/// The node joins the frame before its widget exists. If the frame's factory implements
		/// IOnDemand with IsLazyInit true, creation waits for the frame's Shown event and the bare
		/// node is returned. Otherwise the widget is created now, and a failed creation returns
		/// null because linkWidget has already removed the node.
		/// </summary>
		private WidgetNode doAddWidget(FrameNode frameNode, string xml, string nodeId)
		{
			WidgetNode widgetNode = checkFrameNodeCreateWidgetNode(frameNode, null, nodeId);
			widgetNode.State = xml;
			frameNode.AddChild(widgetNode);
			bool lazyInit = false;
			IOnDemand onDemandCreator = _factory.GetFactory(frameNode.Key) as IOnDemand;
			if (onDemandCreator != null)
				lazyInit = onDemandCreator.IsLazyInit;
			if (!lazyInit)
			{
				linkWidget(frameNode, widgetNode);
				//this is executed when widget creation fails
				if (widgetNode.Widget == null)
					return null;
			}
			return widgetNode;
		}

		/// <summary>
		/// Does nothing once the node has a widget, so it can be called again from frameNode_Shown.
		/// A stored state picks the restoring CreateWidget overload. A thrown exception is logged,
		/// the node is removed and WidgetCreationError is raised without rethrowing. A null widget
		/// removes the node silently.
		/// </summary>
		private void linkWidget(FrameNode frameNode, WidgetNode widgetNode)
		{
			if (widgetNode.Widget != null)
				return;
			IWidgetFactory factory = _factory.GetFactory(frameNode.Key);
			IWidget widget = null;
			try
			{
				widget = (widgetNode.State != null) ? factory.CreateWidget(widgetNode.State) : factory.CreateWidget();
			}
			catch (Exception ex)
			{
				Log.Error(ex, "Widget creation error.");
				frameNode.RemoveChild(widgetNode);
				onWidgetCreationError(frameNode, ex);
				return;
			}
			if (widget == null)
			{
				frameNode.RemoveChild(widgetNode);
				return;
			}
			widgetNode.Widget = widget;
			linkFrameCaptionWidgetNodesAndFinishWidgetNodeCreation(frameNode, widgetNode);
		}

		#endregion
		#endregion

		#region ZOrder Methods

		#region Helper methods

		/// <summary>
		/// When an order was just imposed through an ID sequence, this call only clears that flag
		/// and keeps the imposed list, so the next restore applies it. Otherwise the list is
		/// rebuilt from the live windows.
		/// </summary>
		public void SaveZOrder()
		{
			if (_outerEstablishedZOrder)
			{
				_outerEstablishedZOrder = false;
				return;
			}

			_allFormNodeList.Clear();

			FormNode root = this.RootNode;
			if (root == null || root.Form == null) return;

			FormNode[] forms = AllFormNodes;
			if (!Win32.EnumWindows
				(
					delegate(IntPtr hWnd, IntPtr lParam)
					{
						FormNode frameNode = findFramebyHandle(hWnd, forms);
						if ( frameNode != null )
						{
							// EnumWindows visits top-level windows from the top of the Z order
							// down, and inserting each one at index 0 reverses that. The list
							// therefore runs bottom to top.
							this._allFormNodeList.Insert(0, new WeakReference(frameNode));
						}
						return true;	// TRUE means to continue to enumerate windows
					},
					IntPtr.Zero
				)
			)
			{
				Log.Error("Error in getting windows' Z Order" + Environment.NewLine + 
					"\t" + "EnumWindows() has failed with Error Code {0}", 
					Win32.GetLastError()
				); 
			}  
		}
		
		/// <summary>
		/// Walks the saved list top first. Topmost forms are pinned into the topmost band; other
		/// forms are placed relative to the previously handled form, while the first of them keeps
		/// its position.
		/// </summary>
		public void RestoreZOrder()
		{
			List<WeakReference> aliveFormNodeList = _allFormNodeList.FindAll(IsAliveFormNode);
			aliveFormNodeList.Reverse();

			IntPtr tmpHandle = IntPtr.Zero;
			IntPtr tmpTopMostHandle = IntPtr.Zero;
			FormNode[] forms = AllFormNodes;
			foreach (WeakReference weakReference in aliveFormNodeList)
			{
				FormNode frameNode = weakReference.Target as FormNode;
				if (frameNode != null && doesFrameCaredByZOrder(frameNode))
				{
					// Re-looks the node up by handle among the current nodes, so a node no longer
					// in the tree, or whose form lost its handle, is skipped.
					frameNode = findFramebyHandle(frameNode.Form.Handle, forms);
					if (frameNode == null)
						continue;
					Form form = frameNode.Form;

					int flags = SWP_NOSIZE | SWP_NOMOVE;
					if (form.TopMost)
					{
						// The first topmost form goes into the topmost band. Each later one is
						// inserted directly below the previous topmost form.
						Win32.SetWindowPos(form.Handle, (tmpTopMostHandle == IntPtr.Zero) ? HWND_TOPMOST : tmpTopMostHandle, 0, 0, 0, 0, flags);
						tmpTopMostHandle = form.Handle;
					}
					else
					{
						// The first ordinary form keeps its current place (SWP_NOZORDER), and each
						// later form is placed directly below the one before it. SWP_NOSIZE and
						// SWP_NOMOVE keep size and position unchanged.
						if (tmpHandle == IntPtr.Zero)
						{
							flags |= SWP_NOZORDER;
						}
						Win32.SetWindowPos(form.Handle, tmpHandle, 0, 0, 0, 0, flags);
						tmpHandle = form.Handle;
					}

					// Re-shows frames hidden by updateChildrenForPage, but only outside suspend
					// mode and only for frames on the active page or the out-of-page node.
					if (_suspendPageActivationCounter == 0 && shouldBeVisible(form.Handle))
						form.Visible = true;
					// Leaves at once if the handle is gone after showing, and the pruning of dead
					// references below is then skipped.
					if (!form.IsHandleCreated)
						return;
				}
			}
			_allFormNodeList.RemoveAll(IsNotAliveFormNode);
		}

		/// <summary>
		/// The getter re-captures the order bottom first. The setter takes IDs bottom first, so the
		/// last ID ends on top.
		/// </summary>
		public string[] DirectZOrderIDSequence
		{
			get { return getZOrderIDSequence(false); }
			set { if(value == null) throw new ArgumentNullException("value", "A direct ID sequence to assign ZOrder must be not null"); setZOrderByIDSequence(value, false); }
		}
		/// <summary>
		/// Top first, both ways. Setting ["A","B","C"] stores [A,B,C], reverses it to [C,B,A], and
		/// RestoreZOrder reverses its copy back to A, B, C: A keeps its place, B goes below A and C
		/// below B.
		/// </summary>
		public string[] InverseZOrderIDSequence
		{
			get { return getZOrderIDSequence(true); }
			set { if(value == null) throw new ArgumentNullException("value", "An inverse ID sequence to assign ZOrder must be not null"); setZOrderByIDSequence(value, true); }
		}

		private string[] getZOrderIDSequence(bool inverseOrder)
		{
			SaveZOrder();
			List<WeakReference> forms = _allFormNodeList.FindAll(IsAliveFormNode);
			if (inverseOrder)
			{
				forms.Reverse();
			}
			return getZOrderIDSequence(forms);
		}

		private void setZOrderByIDSequence(string[] order, bool inverseOrder)
		{
			setZOrderUsingIDSequence(order);
			if (inverseOrder)
			{
				_allFormNodeList.Reverse();
			}
			RestoreZOrder();
			// Set after restoring so the next SaveZOrder keeps this imposed list instead of
			// overwriting it from the live windows.
			_outerEstablishedZOrder = true;
		}

		/// <summary>
		/// IDs that match no node, or a node that is not a FormNode, are skipped, so the list can
		/// be shorter than the input.
		/// </summary>
		private void setZOrderUsingIDSequence(string[] idSequence)
		{
			if (idSequence == null) throw new ArgumentNullException("idSequence", "ID sequence to set ZOrder must be not null");

			this._allFormNodeList.Clear();
			foreach (string id in idSequence)
			{
				FormNode formNode = this.FindNodeByID( id ) as FormNode;
				if (formNode != null)
					_allFormNodeList.Add(new WeakReference( formNode ));
			}
		}

		/// <summary>
		/// Throws ArrayTypeMismatchException when a reference's target is gone or is not a
		/// FormNode.
		/// </summary>
		private string[] getZOrderIDSequence(List<WeakReference> formNodeList)
		{
			int idx = 0;
			string[] resultIdSequence = new string[formNodeList.Count];
			foreach (WeakReference formNodeReference in formNodeList)
			{
				FormNode formNode = formNodeReference.Target as FormNode;
				if(formNode == null)
					throw new ArrayTypeMismatchException("A WeakReference which contains an object should contain a FormNode type!");
				resultIdSequence[idx] = formNode.ID;
				idx++;
			}
			return resultIdSequence;
		}

		private static bool IsAliveFormNode(WeakReference reference)
		{
			return reference.IsAlive;
		}

		private static bool IsNotAliveFormNode(WeakReference reference)
		{
			return !reference.IsAlive;
		}

		private static FormNode findFramebyHandle(IntPtr handle, FormNode[] forms)
		{
			FormNode foundFrameNode = null;
			foreach (FormNode frameNode in forms)
			{
				if (doesFrameCaredByZOrder(frameNode) && frameNode.Form.Handle == handle)
				{
					foundFrameNode = frameNode;
					break;
				}
			}
			return foundFrameNode;
		}

		/// <summary>
		/// Z-order work only applies to forms that exist, are not disposed and already have a
		/// window handle.
		/// </summary>
		private static bool doesFrameCaredByZOrder(FormNode formNode)
		{
			Form form = formNode.Form;
			return form != null && !form.IsDisposed && form.IsHandleCreated;
		}

		#region Init & Deinit methods

		private void initializeZOrder()
		{
			if (this.RootNode.Form != null)
			{
				this.RootNode.Form.Activate();
			}
		}

		private void deinitializeZOrder()
		{
		}

		#endregion

		/// <summary>
		/// Order is the main form node, then out-of-page frames, then each page's frames in page
		/// order. Nodes without a form are skipped.
		/// </summary>
		private FormNode[] AllFormNodes
		{
			get
			{
				List<FormNode> result = new List<FormNode>();
				if (this.RootNode.Form != null)
				{
					result.Add(this.RootNode);
				}
				foreach (FormNode formNode in GetFramesOnPage(this.OutOfPage))
				{
					if (formNode.Form != null)
					{
						result.Add(formNode);
					}
				}
				foreach (PageNode pageNode in this.Pages)
				{
					foreach (FormNode formNode in GetFramesOnPage(pageNode))
					{
						if (formNode.Form != null)
						{
							result.Add(formNode);
						}
					}
				}
				return result.ToArray();
			}
		}

		/// <summary>
		/// True only for a frame on the active page or the out-of-page node. The main form matches
		/// neither.
		/// </summary>
		private bool shouldBeVisible(IntPtr handle)
		{
			FormNode formNodeInActivePage = (this.ActivePage != null) ? findFramebyHandle(handle, ActivePage.Frames) : null;
			FormNode formNodeInOutOfPage = findFramebyHandle(handle, this.OutOfPage.Frames);
			return formNodeInActivePage != null || formNodeInOutOfPage != null;
		}
		#endregion
		#endregion
		#endregion

		private bool		_outerEstablishedZOrder			= false;
        private const bool DEFAULT_LAZY_INIT				= false;

		private const int SWP_NOSIZE						= 0x0001;
		private const int SWP_NOMOVE						= 0x0002;
		private const int SWP_NOZORDER						= 0x0004;
		private static readonly IntPtr HWND_TOPMOST			= new IntPtr(-1);

		/// <summary>
		/// Holds weak references so the saved order does not keep removed nodes alive. Dead entries
		/// are skipped on restore and then pruned.
		/// </summary>
		private readonly List<WeakReference> _allFormNodeList		= new List<WeakReference>();
	}
}
