/*
 * Adds drag-and-drop of rows to a CellStyle list by subscribing to its DragEnter, DragOver and
 * DragDrop events. ArmDrag records the pressed row index, then StartDrag wraps the row found by
 * cme in a private DragPayload and calls DoDragDrop. The drop handler inserts the payload rows at
 * the target index and calls cnu or cnv. The fields dragArmed, dragEntered and dragSourceIndex are
 * shared by all handlers; ResetDrag or CancelDrag clears them, and so does the end of a drop
 * handled while dtm is set. When dtm is false, DragEnter defers to the owner's cns, DragDrop to
 * cnt, and DragOver does nothing.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Prefs;
using TelegramsEvents.Prefs;


namespace WeatherInformation {
    internal sealed class ListDragDropHandler
    {
        private CellStyle owner;

        // Drag and drop
        private bool dragArmed;
        /// <summary>
        /// Set once DragEnter sees a drag while dtm is set; while true, StartDrag will not begin
        /// another drag.
        /// </summary>
        private bool dragEntered;
        /// <summary>
        /// Row index passed to ArmDrag, or -1 for none. OnDragOver compares it with the hovered
        /// target, and OnDragDrop uses it as the origin for cnv when the payload came from this
        /// list.
        /// </summary>
        private int dragSourceIndex;

        /// <summary>
        /// Row under the cursor during a drag; when it changes, the owner is invalidated so
        /// anything drawn for the previous row is repainted.
        /// </summary>
        private DefaultColumn hoverItem;
        /// <summary>
        /// Used in OnDragOver without a null check whenever the effect is not None, so it must be
        /// set through SetInsertionMarker before such a drag.
        /// </summary>
        private InsertionMarkerRenderer insertionMarker;


        public ListDragDropHandler(CellStyle a)
        {
            owner = a;

            // A DragPayload from another list whose dtn flag is false gets Copy; one from this
            // list or from a list with dtn set gets Move. Other data is left to cns.
            owner.DragEnter += (s, e) =>
            {
            if (owner.dtm) {
                if (!e.Data.GetDataPresent(typeof(DragPayload).ToString()))
                {
                    e.Effect = owner.cns(s, e);
                }
                else
                {
                    var tpec = (DragPayload)e.Data.GetData(typeof(DragPayload).ToString());
                    if (!tpec.GetOwner().dtn && tpec.GetOwner() != owner)
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                }
                // Set even for foreign data; it stays set until a drop on this list or CancelDrag
                // resets it.
                dragEntered = true;
            } else {
                e.Effect = owner.cns(s, e);
            }
            };
            owner.DragOver += OnDragOver;
            owner.DragDrop += OnDragDrop;

            // Start with nothing armed and source index -1.
            ResetDrag();
        }

        public InsertionMarkerRenderer GetInsertionMarker() { return insertionMarker; }
        public void SetInsertionMarker(InsertionMarkerRenderer a) { insertionMarker = a; }

        /// <summary>
        /// Resolves the drop row the same way as OnDragOver. For a move, it first applies axx to
        /// the source list, then inserts the payload rows and tells the owner through cnu, or
        /// through cnv when the row came from this list.
        /// </summary>
        private void OnDragDrop(object a, DragEventArgs e)
        {
            if (owner.dtm) {
                if (e.Data.GetDataPresent(typeof(DragPayload).ToString()))
                {
                    // Check range
                    // Get coords
                    Point tmppnt = owner.PointToClient(new Point(e.X, e.Y));
                    int target = -1;
                    // A point at or above the cpq() boundary maps to cqh() - 1, clamped to 0. For
                    // example, cqh() returning 0 gives -1, which becomes 0, and cqh() returning 5
                    // gives target 4.
                    if (tmppnt.Y <= owner.cpq()) {
                        target = owner.cqh() - 1;
                        if (target < 0)
                            target = 0;
                    } else {
                        target = owner.cme(tmppnt);
                    }
                    var hit = owner.dte.dox[target];

                    DragPayload tpec = (DragPayload)e.Data.GetData(typeof(DragPayload).ToString());
                    // Stays -1 unless the payload came from this list, which selects cnu instead
                    // of cnv below.
                    int sourcelocation = -1;
                    // Nothing to drop
                    if (tpec.GetOwner() == null
                        || tpec.GetItems().Count == 0)
                    {
                        // Clear the state before leaving, so a new drag must be armed again.
                        dragEntered = false;
                        dragArmed = false;
                        dragSourceIndex = -1;
                        return;
                    }
                    // Remove Items
                    if (tpec.GetOwner() != null
                        && tpec.GetOwner().cru().GetLength(0) > 0)
                    {
                        // The source list is changed through axx only when it allows drops and is
                        // either this list or has dtn set, the same cases DragEnter and DragOver
                        // mark as Move; a copy leaves the source untouched.
                        if (tpec.GetOwner().AllowDrop)
                        {
                            if (tpec.GetOwner() == owner
                                || tpec.GetOwner().dtn)
                            {
                                tpec.GetOwner().dte.dox.axx(tpec.GetOwner().crt()[0]);
                            }
                        }
                        dragArmed = false;
                        dragEntered = false;
                        if (tpec.GetOwner() == owner)
                        {
                            // Only a drag within this list keeps its origin index, because cnv
                            // needs both the old and the new position.
                            sourcelocation = dragSourceIndex;
                        }
                        dragSourceIndex = -1;
                        hoverItem = null;
                    }

                    // Insert after last item
                    if (hit == null)
                    {
                        // With no row at the target, the items are added in payload order, and cnu
                        // receives each new last index.
                        for (int i = 0; i < tpec.GetItems().Count; i++)
                        {
                            DefaultColumn tmpap = ((DefaultColumn)tpec.GetItems()[i]);
                            owner.dte.dox.axq(tmpap);
                            owner.cnu(owner.dte.dox.Count - 1);
                        }
                    }
                    else
                    {
                        // Insert before ap, backwards not to change the order and raise the index
                        for (int i = tpec.GetItems().Count - 1; i >= 0; i--)
                        {
                            DefaultColumn tmpap = (DefaultColumn)tpec.GetItems()[i];
                            // below available listitems
                            if (target < 0)
                            {
                                owner.dte.dox.axq(tmpap);
                                if (sourcelocation < 0)
                                {
                                    owner.cnu(owner.dte.dox.Count - 1);
                                }
                                else
                                {
                                    owner.cnv(sourcelocation, owner.dte.dox.Count - 1);
                                }
                                continue;
                            }
                            else
                            {
                                // For a row from this list, cnv receives the original index and
                                // the target; for a row from elsewhere, cnu receives only the
                                // target.
                                owner.dte.dox.ayc(target, tmpap);
                                if (sourcelocation < 0)
                                {
                                    owner.cnu(target);
                                }
                                else
                                {
                                    owner.cnv(sourcelocation, target);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Data without a DragPayload goes to the owner's cnt, and the shared state is
                    // still reset below.
                    owner.cnt(a, e);
                }
                if (hoverItem != null)
                    hoverItem = null;
                // Repaint the owner so anything OnDragOver drew through CreateGraphics is
                // replaced.
                owner.Invalidate();
                dragEntered = false;
                dragArmed = false;
                dragSourceIndex = -1;
            } else {
                owner.cnt(a, e);
            }
        }

        /// <summary>
        /// Runs repeatedly during a drag, but only when dtm is set and dox holds rows. It resolves
        /// the target row, repaints on a row change, chooses the effect, draws through the
        /// insertion marker when the drop is allowed, and finally calls cnk with the target.
        /// </summary>
        private void OnDragOver(object a, DragEventArgs e)
        {
            if (owner.dtm && owner.dte.dox.Count > 0) {
                
                // Get row
                Point tmppnt = owner.PointToClient(new Point(e.X, e.Y));
                int target = -1;
                if (tmppnt.Y <= owner.cpq())
                {
                    target = owner.cqh()-1;
                    if (target < 0)
                        target = 0;
                }
                else
                {
                    target = owner.cme(tmppnt);
                }
                var hit = owner.dte.dox[target];
                // Both exits below dispose this Graphics object.
                Graphics gfx = owner.CreateGraphics();
                if (hit == null)
                {
                    if (hoverItem != null)
                    {
                        hoverItem = null;
                        owner.Invalidate();
                    }
                    gfx.Dispose();
                    return;
                }
                // Because hit is non-null here, the condition reduces to hoverItem != hit, so the
                // owner repaints only when the cursor reaches a different row.
                if ((hoverItem != null && hoverItem != hit) || hoverItem == null)
                    owner.Invalidate();
                hoverItem = hit;
                if (e.Data.GetDataPresent(typeof(DragPayload).ToString()) 
                    && dragSourceIndex == target 
                    && ((DragPayload)e.Data.GetData(typeof(DragPayload).ToString())).GetOwner() == owner)
                {
                    // Dropping a row of this list onto its own source index is refused.
                    e.Effect = DragDropEffects.None;
                }
                else
                {
                    if (e.Data.GetDataPresent(typeof(DragPayload).ToString()))
                    {
                        var tpec = (DragPayload)e.Data.GetData(typeof(DragPayload).ToString());
                        // if not import/export copy else move
                        if (!tpec.GetOwner().dtn && tpec.GetOwner() != owner)
                        {
                            e.Effect = DragDropEffects.Copy;
                        }
                        else
                        {
                            e.Effect = DragDropEffects.Move;
                        }
                    }
                    else if (!e.Data.GetDataPresent(typeof(DragPayload).ToString()))
                    {
                        e.Effect = owner.cns(a, e);
                    }

                    if (e.Effect != DragDropEffects.None)
                    {
                        insertionMarker.__n942ae532110658ae466d90ac(gfx, hit, owner.cmf(target));
                    }
                }
                gfx.Dispose();
                owner.cnk(target, 0);
            }
        }

        /// <summary>
        /// Wraps the single row at index a of the owner's dox in a payload whose owner is this
        /// list, so the payload carries exactly one item.
        /// </summary>
        private DragPayload CreatePayload(int a)
        {
            DragPayload tpec = new DragPayload(owner);
            DefaultColumn tmpap = new DefaultColumn();
            tmpap = owner.dte.dox[a];
            tpec.GetItems().Add(tmpap);
            return tpec;
        }

        private void ResetDrag()
        {
            dragArmed = false;
            dragEntered = false;
            dragSourceIndex = -1;
        }

        /// <summary>
        /// Receives the source row index; StartDrag acts only after this call and before any
        /// DragEnter sets dragEntered.
        /// </summary>
        internal void ArmDrag(int a) {
             dragSourceIndex = a;
        dragArmed = true; }

        // Drag event attached
        internal void StartDrag(MouseEventArgs e)
        {
            if (owner.dtm) {
                if (!dragEntered && dragArmed)
                {
                    // The dragged row comes from cme at the current mouse position, not from
                    // dragSourceIndex.
                    int target = owner.cme(e.X, e.Y);
                    owner.DoDragDrop(CreatePayload(target), DragDropEffects.All);
                }
            }
        }



        // Drag event attached
        internal void CancelDrag()
        {
            // Clears both flags and the source index, so later mouse moves cannot start a drag
            // until ArmDrag runs again.
            ResetDrag();
        }


        // Data that is carried during drag and drop.

        private sealed class DragPayload {

            // Source list
            private CellStyle owner;
            // Items that are supposed to be dropped
            private ArrayList items;

            /// <summary>
            /// Starts with an empty item list; callers add rows through GetItems.
            /// </summary>
            public DragPayload(CellStyle a)
            {
                owner = a;
                items = new ArrayList();
            }

            /// <summary>
            /// Drop handlers compare this owner with their own list to choose Move or Copy and to
            /// decide whether to keep the source index.
            /// </summary>
            public CellStyle GetOwner() { return owner; }
            public ArrayList GetItems() { return items; }
        }
    }
}
