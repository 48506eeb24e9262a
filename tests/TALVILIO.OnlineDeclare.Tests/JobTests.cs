/*
 * Drives each business call of ETaxYcInterface against the portal served by PortalFixture and
 * asserts on the CODE, MSG and lists returned. Membership in the xUnit collection "portal" runs
 * these tests one at a time and shares one fixture among them, so records from one test can still
 * be listed in another. For that reason uploads use new GUID file names and lookups go by name,
 * not by count. Client builds a fresh interface for each call and logs every key list passed to
 * onRemoveCookieDic into removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TALVILIO.OnlineDeclare.Entities.ETAX;
using Xunit;

namespace TALVILIO.OnlineDeclare.Tests
{
    /// <summary>
    /// 每项业务一个测试，经ETaxYcInterface调用门户替身
    /// </summary>
    [Collection("portal")]
    public class JobTests
    {
        private readonly PortalFixture portal;
        /// <summary>
        /// The yyyyMM form is the month YSB_LIST filters on, and today in yyyy-MM-dd form is used
        /// as both ends of the ZSSB_LIST range.
        /// </summary>
        private readonly string month = DateTime.Now.ToString("yyyyMM");
        private readonly string today = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// xUnit creates a new instance for each test, so this starts empty in every test.
        /// </summary>
        private readonly List<List<string>> removed = new List<List<string>>();

        public JobTests(PortalFixture portal)
        {
            this.portal = portal;
        }

        /// <summary>
        /// The default is the fixture's valid session; the invalid-session test passes another
        /// value.
        /// </summary>
        private ETaxYcInterface Client(string session = PortalFixture.Session)
        {
            ETaxYcInterface eTax = new ETaxYcInterface(portal.Host, new Dictionary<string, string> { { "YCSBSSIONID", session } });
            eTax.onRemoveCookieDic += keys => removed.Add(keys);
            return eTax;
        }

        /// <summary>
        /// 上传一个两行的新文件，返回文件名
        /// </summary>
        private string Upload(Func<ETaxYcInterface, string, string, ETaxResultEntity> upload)
        {
            string path = Path.Combine(portal.Dir, Guid.NewGuid().ToString("N") + ".txt");
            // "a\nb\n" is four UTF-8 bytes and two newline-terminated lines, the numbers J5
            // expects in the feedback.
            File.WriteAllText(path, "a\nb\n");
            Assert.Equal("200", upload(Client(), Path.GetFileName(path), path).CODE);
            return Path.GetFileName(path);
        }

        /// <summary>
        /// 上传预审文件，返回它在预申报列表中的记录
        /// </summary>
        private ETaxYsbResultEntity UploadYsb(ETaxYwlx ywlx)
        {
            // DZYSB has its own upload method that takes no type; every other pre-declaration type
            // goes through TSYS_UP.
            string name = Upload((eTax, n, p) => ywlx == ETaxYwlx.DZYSB ? eTax.DZYS_UP(n, p) : eTax.TSYS_UP(n, p, ywlx));
            // Single fails unless exactly one entry carries the name, which the GUID file name
            // makes the expected case.
            return Client().YSB_LIST(month, ywlx).ysbList.Single(x => x.fileName == name);
        }

        /// <summary>
        /// Today's formal declarations of that type; tabType selects the subtype when the type is
        /// QTZSSB.
        /// </summary>
        private List<string> Formal(ETaxYwlx ywlx, string tabType = "")
        {
            ETaxZSSBListResultEntity list = Client().ZSSB_LIST(today, today, ywlx, tabType);
            Assert.Equal("200", list.CODE);
            return list.ysbList.Select(x => x.fileName).ToList();
        }

        [Fact]
        public void J2_YSB_LIST_lists_uploads_by_type_and_by_lcId()
        {
            string first = Upload((eTax, n, p) => eTax.TSYS_UP(n, p, ETaxYwlx.TSYSB));
            string second = Upload((eTax, n, p) => eTax.TSYS_UP(n, p, ETaxYwlx.TSYSB));
            ETaxYsbListResultEntity list = Client().YSB_LIST(month, ETaxYwlx.TSYSB);
            Assert.Equal("200", list.CODE);
            Assert.Contains(list.ysbList, x => x.fileName == first && x.sbId != "" && x.fkId != "");
            Assert.Contains(list.ysbList, x => x.fileName == second);

            // This formal upload goes by lcId. The listing below passes an empty month and the
            // same lcId and expects to find it.
            string other = Upload((eTax, n, p) => eTax.ZSSB_UP(n, p, "A0402001"));
            Assert.Contains(Client().YSB_LIST("", ETaxYwlx.QTZSSB, "A0402001").ysbList, x => x.fileName == other);
        }

        [Fact]
        public void J3_pre_check_uploads_land_in_the_lists_their_urls_feed()
        {
            string wzf = Upload((eTax, n, p) => eTax.TSYS_UP(n, p, ETaxYwlx.WZFYSB));
            Assert.Contains(Client().YSB_LIST(month, ETaxYwlx.WZFYSB).ysbList, x => x.fileName == wzf);
            string dz = Upload((eTax, n, p) => eTax.DZYS_UP(n, p));
            Assert.Contains(Client().YSB_LIST(month, ETaxYwlx.DZYSB).ysbList, x => x.fileName == dz);
            // WZFTSYS_UP is expected to land in the WZFYSB pre-declaration list, not among the
            // DZZSSB formal declarations.
            string wzfts = Upload((eTax, n, p) => eTax.WZFTSYS_UP(n, p));
            Assert.Contains(Client().YSB_LIST(month, ETaxYwlx.WZFYSB).ysbList, x => x.fileName == wzfts);
            Assert.DoesNotContain(wzfts, Formal(ETaxYwlx.DZZSSB));
        }

        [Fact]
        public void J4_TSYS_SEL_returns_the_record_of_each_type()
        {
            foreach (ETaxYwlx ywlx in new[] { ETaxYwlx.TSYSB, ETaxYwlx.DZYSB, ETaxYwlx.WZFYSB })
            {
                ETaxYsbResultEntity ysb = UploadYsb(ywlx);
                ETaxSbResultEntity record = Client().TSYS_SEL(ysb.sbId, ywlx);
                Assert.Equal("200", record.CODE);
                // The single record must carry the same ids and file name as the list entry.
                Assert.Equal((ysb.sbId, ysb.fkId, ysb.fileName), (record.sbId, record.fkId, record.fileName));
            }
        }

        [Fact]
        public void J5_TSYS_DOWN_returns_the_feedback_of_that_upload()
        {
            ETaxYsbResultEntity ysb = UploadYsb(ETaxYwlx.WZFYSB);
            ETaxFkResultEntity file = Client().TSYS_DOWN(ysb.fkId, ETaxYwlx.WZFYSB);
            Assert.Equal("200", file.CODE);
            // Size 4 and 2 lines come from the "a\nb\n" written by Upload.
            Assert.Equal("预审反馈 " + ysb.fileName + "\r\n大小 4\r\n行数 2\r\n", Encoding.UTF8.GetString(file.fileContent));
        }

        [Fact]
        public void J6_TSZSSB_UP_turns_a_checked_pre_declaration_formal()
        {
            foreach ((ETaxYwlx pre, ETaxYwlx formal) in new[] { (ETaxYwlx.DZYSB, ETaxYwlx.DZZSSB), (ETaxYwlx.WZFYSB, ETaxYwlx.WZFZSSB) })
            {
                ETaxYsbResultEntity ysb = UploadYsb(pre);
                // Each pre-declaration type is paired with its own formal type; afterwards the
                // record must be gone from the pre-declaration list and present in today's formal
                // list.
                ETaxResultEntity result = Client().TSZSSB_UP(ysb.fkId, ysb.sbId, formal);
                Assert.Equal("200", result.CODE);
                Assert.Equal("转正式申报成功", result.MSG);
                Assert.DoesNotContain(Client().YSB_LIST(month, pre).ysbList, x => x.sbId == ysb.sbId);
                Assert.Contains(ysb.fileName, Formal(formal));
            }
        }

        [Fact]
        public void J7_formal_uploads_land_in_their_formal_lists()
        {
            string dz = Upload((eTax, n, p) => eTax.DZZSSB_UP(n, p));
            Assert.Contains(dz, Formal(ETaxYwlx.DZZSSB));
            string jl = Upload((eTax, n, p) => eTax.ZSSB_UP(n, p, "A0307001"));
            Assert.Contains(jl, Formal(ETaxYwlx.QTZSSB, "JLSB"));
        }

        [Fact]
        public void J8_ZSSB_LIST_lists_formal_declarations_by_date_and_by_tabType()
        {
            ETaxYsbResultEntity first = UploadYsb(ETaxYwlx.TSYSB), second = UploadYsb(ETaxYwlx.TSYSB);
            Assert.Equal("200", Client().TSZSSB_UP(first.fkId, first.sbId, ETaxYwlx.TSZSSB).CODE);
            Assert.Equal("200", Client().TSZSSB_UP(second.fkId, second.sbId, ETaxYwlx.TSZSSB).CODE);
            Assert.Contains(first.fileName, Formal(ETaxYwlx.TSZSSB));
            Assert.Contains(second.fileName, Formal(ETaxYwlx.TSZSSB));
            // Every record in these tests is dated today, so a range entirely in the past must
            // come back empty.
            Assert.Empty(Client().ZSSB_LIST("2000-01-01", "2000-12-31", ETaxYwlx.TSZSSB).ysbList);

            string yq = Upload((eTax, n, p) => eTax.ZSSB_UP(n, p, "A0405001"));
            Assert.Contains(yq, Formal(ETaxYwlx.QTZSSB, "YQSB"));
        }

        [Fact]
        public void J9_refund_feedback_is_requested_shown_and_downloaded()
        {
            ETaxYsbResultEntity ysb = UploadYsb(ETaxYwlx.TSYSB);
            Assert.Equal("200", Client().TSZSSB_UP(ysb.fkId, ysb.sbId, ETaxYwlx.TSZSSB).CODE);
            // A month written with a dash is expected to give CODE 0; yyyyMM gives 200.
            Assert.Equal("0", Client().TSFK_UP("2026-12").CODE);
            Assert.Equal("200", Client().TSFK_UP(month).CODE);
            ETaxFkStatuseEntity status = Client().TSFK_SEL();
            // Flag "1" marks a generated feedback, and the file is named after the requested
            // month.
            Assert.Equal(("200", "1", "TSFK_" + month + ".txt"), (status.CODE, status.fk_flag, status.filename));
            ETaxFkResultEntity file = Client().TSFK_DOWN();
            Assert.Equal("200", file.CODE);
            // Each formal declaration of that month is expected as a "sbId,fileName,date" line.
            Assert.Contains(ysb.sbId + "," + ysb.fileName + "," + today, Encoding.UTF8.GetString(file.fileContent));
        }

        [Fact]
        public void J10_document_feedback_is_requested_shown_and_downloaded()
        {
            string dz = Upload((eTax, n, p) => eTax.DZZSSB_UP(n, p));
            Assert.Equal("0", Client().DZFK_UP("2026-12", ETaxYcsbDzType.DLCKZM).CODE);
            Assert.Equal("200", Client().DZFK_UP(month, ETaxYcsbDzType.DLCKZM).CODE);
            ETaxFkStatuseEntity status = Client().DZFK_SEL();
            Assert.Equal(("200", "1", "DZFK_" + month + ".txt"), (status.CODE, status.fk_flag, status.filename));
            ETaxFkResultEntity file = Client().DZFK_DOWN();
            Assert.Equal("200", file.CODE);
            string text = Encoding.UTF8.GetString(file.fileContent);
            // The document type's enum name is sent as the code and is expected to head the
            // feedback text after the title.
            Assert.StartsWith("单证反馈 DLCKZM " + month, text);
            Assert.Contains(dz, text);
        }

        [Fact]
        public void J11_certified_invoice_feedback_covers_the_month_range()
        {
            Assert.Equal("200", Client().RZFP_UP("202611", "202612").CODE);
            ETaxFpSelListResultEntity status = Client().RZFP_SEL();
            Assert.Equal(("200", "1", "RZFP_202611_202612.txt"), (status.CODE, status.FpSel.flag, status.FpSel.filename));
            ETaxFkResultEntity file = Client().RZFP_DOWN();
            Assert.Equal("200", file.CODE);
            string text = Encoding.UTF8.GetString(file.fileContent);
            Assert.Contains("F001,2026-11-02", text);
            Assert.Contains("F002,2026-12-03", text);
            // The range covers two of the invoice months, so F003 is expected to fall outside it.
            Assert.DoesNotContain("F003", text);
        }

        [Fact]
        public void J12_FP_Exist_Query_filters_invoices()
        {
            ETaxFpListResultEntity november = Client().FP_Exist_Query("", "2026-11-01", "2026-11-30");
            Assert.Equal("200", november.CODE);
            // Nine invoices are expected in the test data for that month; an fpno filter with
            // empty dates must yield exactly one row.
            Assert.Equal(9, november.fpList.Count);
            Assert.All(november.fpList, x => Assert.StartsWith("2026-11-", x.kprq));
            Assert.Equal("2026-12-03", Client().FP_Exist_Query("F002", "", "").fpList.Single().kprq);
        }

        [Fact]
        public void J13_BGD_Exist_Query_filters_customs_declarations()
        {
            ETaxBgdListResultEntity open = Client().BGD_Exist_Query("", "2026-11-01", "", "未申报");
            Assert.Equal("200", open.CODE);
            // Combines a departure date lower bound with a status filter and expects one
            // declaration; empty arguments leave a filter off.
            Assert.Equal("B2", open.bgdList.Single().bgdNo);
            Assert.Equal("2026-10-20", Client().BGD_Exist_Query("B1", "", "", "").bgdList.Single().ljrq);
        }

        [Fact]
        public void Lists_page_until_every_row_is_read()
        {
            // More rows than one page holds, so the call must read at least two pages; the
            // expected list runs F001 to F025 in order, such as i = 7 giving "F007".
            Assert.True(25 > YcsbCommonInfo.ETaxPageSize);
            ETaxFpListResultEntity all = Client().FP_Exist_Query("", "", "");
            Assert.Equal(Enumerable.Range(1, 25).Select(i => "F" + i.ToString("000")), all.fpList.Select(x => x.fpno));
        }

        [Fact]
        public void An_invalid_session_answers_600_and_removes_the_cookie()
        {
            // Both a wrong session and a download for an unknown feedback id are expected to
            // answer 600. Each must call onRemoveCookieDic once with just YCSBSSIONID, giving two
            // entries.
            Assert.Equal("600", Client("WRONG").YSB_LIST(month, ETaxYwlx.TSYSB).CODE);
            Assert.Equal("600", Client().TSYS_DOWN("FK-NONE", ETaxYwlx.TSYSB).CODE);
            Assert.Equal(2, removed.Count);
            Assert.All(removed, keys => Assert.Equal(new[] { "YCSBSSIONID" }, keys));
        }

        [Fact]
        public void The_portals_refusal_answers_400_with_its_message()
        {
            ETaxYsbResultEntity ysb = UploadYsb(ETaxYwlx.TSYSB);
            // A portal refusal must come back as 400, with the portal's message naming the id it
            // rejected.
            ETaxResultEntity wrongFk = Client().TSZSSB_UP("FK-WRONG", ysb.sbId, ETaxYwlx.TSZSSB);
            Assert.Equal("400", wrongFk.CODE);
            Assert.Contains("FK-WRONG", wrongFk.MSG);
            ETaxSbResultEntity unknown = Client().TSYS_SEL("SB-NONE", ETaxYwlx.TSYSB);
            Assert.Equal("400", unknown.CODE);
            Assert.Contains("SB-NONE", unknown.MSG);
        }

        [Fact]
        public void An_unknown_lcId_or_tabType_answers_0()
        {
            // An lcId or tabType the interface does not know is expected to give CODE 0.
            Assert.Equal("0", Client().YSB_LIST(month, ETaxYwlx.QTZSSB, "A9999999").CODE);
            Assert.Equal("0", Client().ZSSB_LIST(today, today, ETaxYwlx.QTZSSB, "NONE").CODE);
        }
    }
}
