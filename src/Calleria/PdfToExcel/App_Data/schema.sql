-- The site's tables and stored procedures, for MariaDB (started with lower_case_table_names=1).

CREATE TABLE pdfcustomer_master (
    pcm_cuscode BIGINT AUTO_INCREMENT PRIMARY KEY,
    pcm_name VARCHAR(100) NOT NULL,
    pcm_mobile VARCHAR(20) NOT NULL,
    pcm_email VARCHAR(100) NOT NULL,
    pcm_password VARCHAR(200) NOT NULL,
    pcm_totalpages INT NOT NULL DEFAULT 0
);

-- One supplier template.
CREATE TABLE pdfprofile_header (
    pph_id BIGINT AUTO_INCREMENT PRIMARY KEY,
    pph_name VARCHAR(100) NOT NULL,
    pph_shortname VARCHAR(20) NOT NULL,
    pph_papertype INT NOT NULL,
    pph_pageheight DECIMAL(10,2) NOT NULL,
    pph_pagewidth DECIMAL(10,2) NOT NULL,
    pph_header DECIMAL(10,2) NOT NULL,
    pph_detail DECIMAL(10,2) NOT NULL,
    pph_footer DECIMAL(10,2) NOT NULL,
    pph_linediff DECIMAL(10,2) NOT NULL,
    pph_loopcount INT NOT NULL,
    pph_linemancolumn VARCHAR(50) NOT NULL,
    pph_mancolumn VARCHAR(50) NOT NULL,
    pph_active BOOLEAN NOT NULL DEFAULT 1
);

-- The template's fields, one Excel column each.
CREATE TABLE pdfprofile_detail (
    ppd_id BIGINT AUTO_INCREMENT PRIMARY KEY,
    ppd_pph_id BIGINT NOT NULL,
    ppd_excelcolumn VARCHAR(50) NOT NULL,
    ppd_type INT NOT NULL,
    ppd_llx DECIMAL(10,2) NOT NULL,
    ppd_lly DECIMAL(10,2) NOT NULL,
    ppd_urx DECIMAL(10,2) NOT NULL,
    ppd_ury DECIMAL(10,2) NOT NULL,
    ppd_findtext VARCHAR(100) NOT NULL DEFAULT '',
    ppd_replace VARCHAR(200) NOT NULL DEFAULT '',
    ppd_datatype VARCHAR(20) NOT NULL DEFAULT '',
    ppd_linenumber INT NOT NULL DEFAULT 0,
    ppd_worddrop BOOLEAN NOT NULL DEFAULT 0,
    ppd_isinvoice BOOLEAN NOT NULL DEFAULT 0
);

-- The text that identifies the supplier's PDF, and where it stands.
CREATE TABLE pdfcompany_detail (
    pcd_id BIGINT AUTO_INCREMENT PRIMARY KEY,
    pcd_pph_id BIGINT NOT NULL,
    pcd_verifyData VARCHAR(200) NOT NULL,
    pdc_llx DECIMAL(10,2) NOT NULL,
    pdc_lly DECIMAL(10,2) NOT NULL,
    pdc_urx DECIMAL(10,2) NOT NULL,
    pdc_ury DECIMAL(10,2) NOT NULL
);

CREATE TABLE pdftransaction (
    pt_seqno BIGINT AUTO_INCREMENT PRIMARY KEY,
    pt_cuscode BIGINT NOT NULL,
    pt_companycode BIGINT NOT NULL,
    pt_invoiceno VARCHAR(100) NOT NULL,
    pt_filenmae VARCHAR(255) NOT NULL,
    pt_pages INT NOT NULL,
    pt_download BOOLEAN NOT NULL DEFAULT 0,
    pt_created DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    pt_modified DATETIME NULL
);

DELIMITER //

-- With changePassword '1' sets the password of customer seqno; otherwise adds the customer.
-- Selects the customer code either way.
CREATE PROCEDURE usp_pdfcustomer_master(IN p_seqno BIGINT, IN p_name VARCHAR(100), IN p_mobile VARCHAR(20),
    IN p_email VARCHAR(100), IN p_password VARCHAR(200), IN p_changePassword VARCHAR(1))
BEGIN
    IF p_changePassword = '1' THEN
        UPDATE pdfcustomer_master SET pcm_password = p_password WHERE pcm_cuscode = p_seqno;
        SELECT p_seqno;
    ELSE
        INSERT INTO pdfcustomer_master (pcm_name, pcm_mobile, pcm_email, pcm_password)
            VALUES (p_name, p_mobile, p_email, p_password);
        SELECT LAST_INSERT_ID();
    END IF;
END //

-- Mode 0 adds a transaction, not downloaded. Mode 1 is the charge: when the customer's pages cover
-- p_pages they are taken off and the transaction is marked downloaded; selects 'True' or 'False'.
CREATE PROCEDURE usp_pdfTransaction(IN p_seqno BIGINT, IN p_cuscode BIGINT, IN p_companycode BIGINT,
    IN p_invoiceno VARCHAR(100), IN p_filename VARCHAR(255), IN p_pages INT, IN p_mode INT)
BEGIN
    IF p_mode = 1 THEN
        UPDATE pdfcustomer_master c JOIN pdftransaction t ON t.pt_cuscode = c.pcm_cuscode
            SET c.pcm_totalpages = c.pcm_totalpages - p_pages, t.pt_download = 1, t.pt_modified = NOW()
            WHERE t.pt_seqno = p_seqno AND c.pcm_cuscode = p_cuscode AND c.pcm_totalpages >= p_pages;
        SELECT IF(ROW_COUNT() > 0, 'True', 'False');
    ELSE
        INSERT INTO pdftransaction (pt_cuscode, pt_companycode, pt_invoiceno, pt_filenmae, pt_pages)
            VALUES (p_cuscode, p_companycode, p_invoiceno, p_filename, p_pages);
        SELECT LAST_INSERT_ID();
    END IF;
END //

DELIMITER ;
