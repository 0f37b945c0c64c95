<?xml version="1.0" encoding="utf-8"?>
<!-- Turns an OPML file into the Feeds.xml format: a folder named by sourceFileName holding a
     feed for each outline with an xmlUrl and a folder for each outline with children. A folder
     carries its name as text so that its element is never empty, and type comes last, as
     frmMain.ProcessXML reads them. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" />
  <xsl:param name="sourceFileName" />

  <xsl:template match="/">
    <treenode text="{$sourceFileName}" type="folder">
      <xsl:value-of select="$sourceFileName" />
      <xsl:apply-templates select="opml/body/outline" />
    </treenode>
  </xsl:template>

  <!-- A feed element stays a literal with no instructions inside, so that it is written
       empty (<treenode ... />): an end tag would end the enclosing folder for ProcessXML. -->
  <xsl:template match="outline[@xmlUrl and not(outline)]">
    <treenode text="{@text | @title[not(../@text)]}" feedUrl="{@xmlUrl}" />
  </xsl:template>

  <xsl:template match="outline[outline]">
    <treenode text="{@text | @title[not(../@text)]}">
      <xsl:if test="@xmlUrl">
        <xsl:attribute name="feedUrl"><xsl:value-of select="@xmlUrl" /></xsl:attribute>
      </xsl:if>
      <xsl:attribute name="type">folder</xsl:attribute>
      <xsl:value-of select="@text | @title[not(../@text)]" />
      <xsl:apply-templates select="outline" />
    </treenode>
  </xsl:template>

  <xsl:template match="outline" />
</xsl:stylesheet>
