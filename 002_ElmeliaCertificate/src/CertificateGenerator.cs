using Patagames.Pdf.Net;
using System.Collections.Generic;
using Patagames.Pdf;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.IO.Compression;
using System;
using Patagames.Pdf.Enums;

namespace Elmelia.Certificate
{
    /// <summary>
    /// Lays certificate items out over the template's pages. Holds paging state in fields, reset
    /// where Generate starts, so one instance should run one Generate at a time.
    /// </summary>
    public class CertificateGenerator
    {
        /// <summary>
        /// Layout distances in this class are in inches; PdfHelper converts them at 72 PDF units
        /// per inch.
        /// </summary>
        private const float
        LINE_HEIGHT = 0.1f;//Inches

        private PencilCase _pencilCase;
        private List<CertificateItem> _items;
        private int _itemIndex;
        /// <summary>
        /// True just after AddPage, so the first group header on a fresh page skips the 0.5 inch
        /// gap above it.
        /// </summary>
        private bool _cleanPage;
        /// <summary>
        /// Group of the last header drawn; an item whose Group differs gets a new header. It is not
        /// reset between pages, so a group carried onto a new page gets no repeated header.
        /// </summary>
        private string _lastHeader = "";

        public CertificateGenerator()
        {
            Initializer.InitalizeIfRequired();
        }

        /// <summary>
        /// True while _itemIndex has not reached the end of _items.
        /// </summary>
        private bool ItemsStillToAdd => _items.Count() > _itemIndex;


        public void Generate(Stream outputStream, Stream templateStream, CertificateInfo info)
        {
            _itemIndex = 0;
            _lastHeader = "";
            _cleanPage = false;

            // The template's last page is the closing page. AddPage copies it to make each extra
            // page, and it is deleted before saving.
            UnpackTemplate(templateStream, out PdfDocument pdfTemplate, out TemplateDescription templateDescription);
            using PdfDocument loadedTemplate = pdfTemplate;

            _pencilCase = new PencilCase(pdfTemplate);

            //Group the items (sorting like this keeps "special stuff" at the top of the list)
            _items = info.CertificateItems.OrderBy(ci => ci.Group).ThenBy(ci => ci.HardCopy).ThenBy(ci => ci.Title).ToList();

            // With no items, only the closing page is deleted, so the output holds the template's
            // pages minus the last one.
            if (ItemsStillToAdd)
            {
                AddInfoToPage(info, pdfTemplate.Pages.First(), templateDescription.FirstPage);
            }

            while(ItemsStillToAdd)
            {
                // Each extra page goes in just before the closing page, so the closing page stays
                // last until it is removed.
                PdfPage nextPage = AddPage(pdfTemplate, templateDescription.FollowingPage);
                AddInfoToPage(info, nextPage, templateDescription.FollowingPage);
            }

            //Remove the closing page
            pdfTemplate.Pages.DeleteAt(pdfTemplate.Pages.Count - 1);

            // Counted after the closing page is removed, so "Page n of m" matches the saved
            // document.
            int totalPages = pdfTemplate.Pages.Count;

            //FinalizePage must always be called before pdfTemplate.Save - it realizes the line structure on the page
            FinalizePage(pdfTemplate.Pages.First(), templateDescription.FirstPage, 1, totalPages);

            // Page 1 used the first-page layout; the rest use the following-page layout and are
            // numbered from 2.
            int currentPage = 2;
            foreach(PdfPage page in pdfTemplate.Pages.Skip(1))
            {
                FinalizePage(page, templateDescription.FollowingPage, currentPage, totalPages);
                currentPage++;
            }

            pdfTemplate.Save(outputStream, SaveFlags.NoIncremental);
        }

        private void UnpackTemplate(Stream templateStream, out PdfDocument pdfTemplate, out TemplateDescription description)
        {
            // The zip must hold entries named Template.pdf and Description.json; GetEntry returns
            // null for a missing one. The caller's stream is left open.
            using ZipArchive archive = new ZipArchive(templateStream, ZipArchiveMode.Read, true);

            // The PDF is copied into a seekable memory stream because a zip entry stream cannot
            // seek.
            MemoryStream memoryStream = new MemoryStream();
            using(Stream templateEntry = archive.GetEntry("Template.pdf").Open())
            {
                templateEntry.CopyTo(memoryStream);
            }
            memoryStream.Seek(0, SeekOrigin.Begin);
            pdfTemplate = PdfDocument.Load(memoryStream);

            using(StreamReader reader = new StreamReader(archive.GetEntry("Description.json").Open()))
            {
                description = TemplateDescription.FromJson(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Adds the page number, then regenerates the page content so objects added to the page are
        /// written out when saving.
        /// </summary>
        private void FinalizePage(PdfPage page, PageDescription pageDesc,int currentPage, int totalPages)
        {
            //only page number left to add
            if (pageDesc.PageNumber != null)
            {
                PdfHelper.InsertText(
                    page,
                    $"Page {currentPage} of {totalPages}",
                    0,
                    pageDesc.PageNumber.Value.X,
                    pageDesc.PageNumber.Value.Y,
                    _pencilCase.PageNumberPencil);
            }
            // Must run after all objects for this page are added.
            page.GenerateContent();
        }

        /// <summary>
        /// Writes the header fields that the page layout places, then fills the content area with
        /// as many items as fit, moving _itemIndex forward.
        /// </summary>
        private void AddInfoToPage(CertificateInfo info, PdfPage page, PageDescription pageDesc)
        {
            if (pageDesc.VesselName != null)
            {
                PdfHelper.InsertText(page, info.VesselName ?? "", pageDesc.VesselName.Value, _pencilCase.CertificateDetailsPencil);
            }

            if (pageDesc.ImoNumber != null)
            {
                PdfHelper.InsertText(page, info.ImoNumber ?? "", pageDesc.ImoNumber.Value, _pencilCase.CertificateDetailsPencil);
            }

            if (pageDesc.CustomerNumber != null)
            {
                PdfHelper.InsertText(page, info.CustomerNumber ?? "", pageDesc.CustomerNumber.Value, _pencilCase.CertificateDetailsPencil);
            }

            if (pageDesc.CertificateNumber != null)
            {
                PdfHelper.InsertText(page, info.CertificateNumber??"", pageDesc.CertificateNumber.Value, _pencilCase.CertificateDetailsPencil);
            }

            if(pageDesc.Mmsi != null)
            {
                PdfHelper.InsertText(page, info.Mmsi ?? "", pageDesc.Mmsi.Value, _pencilCase.CertificateDetailsPencil);
            }

            if (pageDesc.CallSign != null)
            {
                PdfHelper.InsertText(page, info.CallSign ?? "", pageDesc.CallSign.Value, _pencilCase.CertificateDetailsPencil);
            }

            if (pageDesc.CertificateExpiry != null)
            {
                // For example, 5 March 2025 prints as "05 Mar 2025"; month names follow the
                // current culture.
                PdfHelper.InsertText(page, info.CertificateExpiry.ToString("dd MMM yyyy"), pageDesc.CertificateExpiry.Value, _pencilCase.CertificateDetailsPencil);
            }

            if (pageDesc.CertificateCreated != null)
            {
                PdfHelper.InsertText(page, info.CertificateCreated.ToString("dd MMM yyyy"), pageDesc.CertificateCreated.Value, _pencilCase.CertificateDetailsPencil);
            }

            if(pageDesc.LicenceExpiry != null)
            {
                string licenceExpiryText = info.LicenceExpiry != null ? info.LicenceExpiry.Value.ToString("dd MMM yyyy") : "Unlicensed";

                PdfHelper.InsertText(page, licenceExpiryText, pageDesc.LicenceExpiry.Value, _pencilCase.CertificateDetailsPencil);
            }

            if(pageDesc.CertificationPeriod != null)
            {
                PdfHelper.InsertText(page, $"{info.CertificateCreated:dd MMM yyyy} to {info.CertificateExpiry:dd MMM yyyy}", pageDesc.CertificationPeriod.Value, _pencilCase.CertificateDetailsPencil);
            }

            // A page layout with no ContentArea adds no items. If the following-page layout lacks
            // one, the loop in Generate never ends.
            if (pageDesc.ContentArea != null)
            {
                float yPos = pageDesc.ContentArea.Top;
                // Called only while items remain, so _items[_itemIndex] is in range.
                while (IsSpaceForNextItem(page, pageDesc, yPos, _items[_itemIndex]))
                {
                    yPos = AddCertificateItem(page, pageDesc, yPos, _items[_itemIndex]);
                    _itemIndex++;

                    //Out of items
                    if (!ItemsStillToAdd)
                    {
                        break;
                    }
                }

                //We STILL have certs to print, but not enough room on the page to print a FULL cert. Better print what we can
                //A little arbitrary, but if we're only 2 inches from the bottom, don't bother with "Half and half"
                if (ItemsStillToAdd && yPos - pageDesc.ContentArea.Bottom > 2f)
                {
                    // Rewrites the current item in place to the sub-items that fit, and inserts
                    // the rest as a new item after it.
                    SplitCertificateItem(page, pageDesc, yPos);

                    // The split half may still not fit, for example when no sub-item fits and the
                    // title alone overflows; it is drawn anyway.
                    AddCertificateItem(page, pageDesc, yPos, _items[_itemIndex]);

                    _itemIndex++;
                }
            }
        }

        /// <summary>
        /// Strictly above Bottom, so an item that ends exactly on the bottom edge goes to the next
        /// page.
        /// </summary>
        private bool IsSpaceForNextItem(PdfPage page, PageDescription pageDesc, float yPos, CertificateItem item)
        {
            return yPos - PredictHightOfNextItem(page, item, pageDesc) > pageDesc.ContentArea.Bottom;
        }

        /// <summary>
        /// Measures without drawing. Its margins (60% title width, 2×LINE_HEIGHT gap, 0.6 inch
        /// group spacing) differ from AddCertificateItem's (75%, 1×LINE_HEIGHT, 0.5 + LINE_HEIGHT).
        /// The narrower title predicts more wrapping, so the prediction tends to be high.
        /// </summary>
        private float PredictHightOfNextItem(PdfPage page, CertificateItem item, PageDescription pageDesc)
        {
            //vertical offset for multi-line text in the title
            float titleHeight = 0;
            //vertical offset for multi-line text in the details
            float detailHeight = 0;

            //new group
            float groupHeight = 0;
            if(item.Group != _lastHeader)
            {
                // A top of 10 is passed, but the measured height depends only on the line count,
                // not on the top.
                groupHeight = PdfHelper.MeasureTextHeight(
                    page,
                    item.Group,
                    pageDesc.ContentArea.Left,
                    pageDesc.ContentArea.Right,
                    10f,
                    _pencilCase.HeaderPencil);

                //Extra space for spacing
                groupHeight += 0.6f;
            }

            //The title gets 60% of the content width
            float initialDetailLeft = pageDesc.ContentArea.Width * 0.6f + pageDesc.ContentArea.Left;

            //We need an additional amount of space for spacing
            float actualDetailLeft = initialDetailLeft + (LINE_HEIGHT * 2);

            //Do this quick check to see if we're adding a "Hard copy item"
            string hardCopyPrefix = item.HardCopy ? "HARD COPY - " : "";

            //The title takes up as much space as it can, up until the sub items or metadata starts
            titleHeight += PdfHelper.MeasureTextHeight(
                    page,
                    hardCopyPrefix + item.Title,
                    pageDesc.ContentArea.Left,
                    initialDetailLeft,
                    0,
                    _pencilCase.TitlePencil);
            
            //Sub items. There may be more than 1
            if(item.SubItems != null)
            {
                foreach(string subItem in item.SubItems)
                {
                    titleHeight += PdfHelper.MeasureTextHeight(
                        page,
                        "• " + subItem,
                        pageDesc.ContentArea.Left + 0.3f,
                        initialDetailLeft,
                        0,
                        _pencilCase.SubItemPencil);
                }
            }

            //Metadata
            if (!string.IsNullOrEmpty(item.Edition))
            {
                detailHeight += PdfHelper.MeasureTextHeight(
                        page,
                        item.Edition,
                        actualDetailLeft,
                        pageDesc.ContentArea.Right,
                        0,
                        _pencilCase.MetadataPencil);
            }

            if (!string.IsNullOrEmpty(item.Isbn))
            {
                detailHeight += PdfHelper.MeasureTextHeight(
                        page,
                        "ISBN: " +item.Isbn,
                        actualDetailLeft,
                        pageDesc.ContentArea.Right,
                        0,
                        _pencilCase.MetadataPencil);
            }

            // The title with sub-items and the metadata column sit side by side, so the taller one
            // sets the row height.
            return Math.Max(titleHeight, detailHeight) + groupHeight;
        }

        /// <summary>
        /// Draws one item at yPos and returns the y just below it, leaving one LINE_HEIGHT gap.
        /// </summary>
        private float AddCertificateItem(PdfPage page,PageDescription pageDesc, float yPos, CertificateItem item)
        {
            //vertical offset for multi-line text in the title
            float titleHeight = 0;
            //vertical offset for multi-line text in the details
            float detailHeight = 0;
            
            if(item.Group != _lastHeader)
            {
                //Extra space for spacing
                if(!_cleanPage)
                {
                    yPos -= 0.5f;
                }

                yPos -= PdfHelper.InsertText(
                    page,
                    item.Group,
                    pageDesc.ContentArea.Left,
                    pageDesc.ContentArea.Right,
                    yPos,
                    _pencilCase.HeaderPencil);

                //Extra line for spacing
                yPos -= LINE_HEIGHT;

                // Set only when a header is drawn, which keeps measuring through
                // PredictHightOfNextItem free of side effects.
                _lastHeader = item.Group;
            }

            //The title gets 75% of the content width
            float initialDetailLeft = pageDesc.ContentArea.Width * 0.75f + pageDesc.ContentArea.Left;

            //We need an additional amount of space for spacing
            float actualDetailLeft = initialDetailLeft + LINE_HEIGHT;

            string hardCopyPrefix = item.HardCopy ? "HARD COPY - " : "";

            //The title takes up as much space as it can, up until the sub items or metadata starts
            titleHeight += PdfHelper.InsertText(
                    page,
                    hardCopyPrefix + item.Title,
                    pageDesc.ContentArea.Left,
                    initialDetailLeft,
                    yPos,
                    _pencilCase.TitlePencil);
            //Sub items. There may be more than 1
            if(item.SubItems != null)
            {
                foreach(string subItem in item.SubItems)
                {
                    // Each sub-item starts below the title and the sub-items before it.
                    titleHeight += PdfHelper.InsertText(
                        page,
                        "• " + subItem,
                        pageDesc.ContentArea.Left + 0.3f,
                        initialDetailLeft,
                        yPos-titleHeight,
                        _pencilCase.SubItemPencil);
                }
            }
            //Metadata
            if (!string.IsNullOrEmpty(item.Edition))
            {
                detailHeight += PdfHelper.InsertText(
                        page,
                        item.Edition,
                        actualDetailLeft,
                        pageDesc.ContentArea.Right,
                        yPos-detailHeight,
                        _pencilCase.MetadataPencil);
            }
            //ISBN always comes after Edition
            if (!string.IsNullOrEmpty(item.Isbn))
            {
                detailHeight += PdfHelper.InsertText(
                        page,
                        "ISBN: " + item.Isbn,
                        actualDetailLeft,
                        pageDesc.ContentArea.Right,
                        yPos-detailHeight,
                        _pencilCase.MetadataPencil);
            }

            yPos -= Math.Max(titleHeight, detailHeight);
            yPos -= LINE_HEIGHT;

            // After the first item, later headers on this page get the 0.5 inch gap above them.
            _cleanPage = false;

            return yPos;
        }


        /// <summary>
        /// Copy's the "end certificate" page
        /// </summary>
        private PdfPage AddPage(PdfDocument doc, PageDescription pageDesc)
        {
            //Create a new page. Add it to the second-last place (doc.Pages.Count - 1)
            PdfPage newPage = doc.Pages.InsertPageAt(doc.Pages.Count - 1, doc.Pages.Last().Width, doc.Pages.Last().Height);

            //Copy the PdfPageObjects from the certificate-end page onto the new page
            foreach(PdfPageObject po in doc.Pages.Last().PageObjects)
            {
                // Objects are cloned so the closing page keeps its own objects.
                newPage.PageObjects.Add(po.Clone());
            }
         
            _cleanPage = true;
            return newPage;
        }

        /// <summary>
        /// Assumes the current item has SubItems; a null list throws here.
        /// </summary>
        private void SplitCertificateItem(PdfPage page, PageDescription pageDesc, float yPos)
        {
            //Get the current first cert
            CertificateItem currentFirstItem = _items[_itemIndex];

            //Get all the sub items from it
            List<string> subItems = new List<string>(currentFirstItem.SubItems);

            //Create the two new certificates
            CertificateItem firstItem = currentFirstItem;
            CertificateItem secondItem = new CertificateItem()
            {
                Title = currentFirstItem.Title,
                Edition = currentFirstItem.Edition,
                Isbn = currentFirstItem.Isbn,
                Group = currentFirstItem.Group,
                SubItems = new List<string>(),
                HardCopy = currentFirstItem.HardCopy
            };
            
            //Remove all of the sub items from the first item
            firstItem.SubItems = new List<string>();
            //Add the sub items to the first cert until it wont fit on the page any more
            //then split additional sub items to the second cert
            bool isFirst = true;
            // Sub-items are kept in order: once one does not fit, it and all that follow go to the
            // second item.
            foreach (string subItem in subItems)
            {
                if(isFirst)
                {
                    firstItem.SubItems.Add(subItem);
                    if (!IsSpaceForNextItem(page, pageDesc, yPos, firstItem))
                    {
                        firstItem.SubItems.RemoveAt(firstItem.SubItems.Count - 1);
                        isFirst = false;
                        secondItem.SubItems.Add(subItem);
                    }
                }
                else
                {
                    secondItem.SubItems.Add(subItem);
                }
            }

            //Save back to the items list
            _items[_itemIndex] = firstItem;
            // The second half is drawn on a later page; it gets no group header there if the group
            // has not changed.
            _items.Insert(_itemIndex + 1, secondItem);
        }
    }
}
